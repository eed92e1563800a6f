/*
 * Wraps HttpClient with synchronous JSON calls. Every constructor chains to the parameterless one,
 * so each instance asks for application/json; the others add a base address, a timeout or both.
 * Each verb method blocks on the async call, disposes the response, and either reads the body as
 * the requested type or throws HttpRequestException carrying the status code name for any
 * non-success status.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BrasaLio.Castleon.Launcher
{
	public class WebApiClient:HttpClient
	{
		public WebApiClient()
			: base()
		{
			DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		}
		public WebApiClient(string baseUrl)
			: this()
		{
			BaseAddress = new Uri(baseUrl);
		}

		public WebApiClient(string baseUrl, TimeSpan timeout)
			: this(baseUrl)
		{
			Timeout = timeout;
		}
		public WebApiClient(TimeSpan timeout)
			: this()
		{
			Timeout = timeout;
		}
		public TResultType Get<TResultType>(string url)
		{
			// Blocking on .Result surfaces transport failures as an AggregateException, while a
			// non-success status throws HttpRequestException directly.
			using (HttpResponseMessage response = GetAsync(url).Result)
			{
				if (response.IsSuccessStatusCode)
				{
					// ReadAsAsync picks a formatter from the response content type to deserialize
					// the body into TResultType.
					return response.Content.ReadAsAsync<TResultType>().Result;
				}
				// A 404 response gives the message NotFound.
				throw new HttpRequestException(response.StatusCode.ToString());
			}
		}

		/// <summary>
		/// Sends content serialized as JSON and returns the deserialized success body.
		/// </summary>
		public TResultType Post<TResultType, TContentType>(string url, TContentType content)
		{
			using (HttpResponseMessage response = this.PostAsJsonAsync(url, content).Result)
			{
				if (response.IsSuccessStatusCode)
				{
					return response.Content.ReadAsAsync<TResultType>().Result;
				}
				throw new HttpRequestException(response.StatusCode.ToString());
			}
		}

		/// <summary>
		/// For calls whose success body is not needed; only the status is checked.
		/// </summary>
		public void Post<TContentType>(string url, TContentType content)
		{
			using (HttpResponseMessage response = this.PostAsJsonAsync(url, content).Result)
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new HttpRequestException(response.StatusCode.ToString());
				}
			}
		}

		public TResultType Delete<TResultType>(string url)
		{
			using (HttpResponseMessage response = DeleteAsync(url).Result)
			{
				if (response.IsSuccessStatusCode)
				{
					return response.Content.ReadAsAsync<TResultType>().Result;
				}
				throw new HttpRequestException(response.StatusCode.ToString());
			}
		}

		public void Delete(string url)
		{
			using (HttpResponseMessage response = DeleteAsync(url).Result)
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new HttpRequestException(response.StatusCode.ToString());
				}
			}
		}

		public TResultType Put<TResultType, TContentType>(string url, TContentType content)
		{
			using (HttpResponseMessage response = this.PutAsJsonAsync(url, content).Result)
			{
				if (response.IsSuccessStatusCode)
				{
					return response.Content.ReadAsAsync<TResultType>().Result;
				}
				throw new HttpRequestException(response.StatusCode.ToString());
			}
		}
		public void Put<TContentType>(string url, TContentType content)
		{
			using (HttpResponseMessage response = this.PutAsJsonAsync(url, content).Result)
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new HttpRequestException(response.StatusCode.ToString());
				}
			}
		}
	}
}
