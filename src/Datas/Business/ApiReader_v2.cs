/*
 * Performs blocking HTTP GET and POST requests without any authentication header, reporting
 * success as a bool and handing the response back through out parameters as text, int, bool or a
 * JSON-deserialized T. Every method builds and disposes a fresh HttpClient, so headers, timeout
 * and base address apply to one request only. GetInt, GetBool, PostInt and PostBool wrap GetString
 * and PostString with EVRINO_Convert parsing. Results are reported through the debug and error
 * events, and the debugThrow flag chosen at construction decides whether failures are swallowed or
 * rethrown.
 */
using System.Text;
using System.Text.Json;

using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas
{
    /// <summary>
    /// Глуповатый ридер, всё самое необходимое для запросов к Api через REST метод GET/POST
    /// </summary>
    public class ApiReader_v2
    {
        public delegate void EvHandler(string Message);
        /// <summary>
        /// Subscribers receive one fixed Russian message per request, telling either that the data
        /// was read or that the return code was not 200.
        /// </summary>
        public event EvHandler? EvrinoEv_Log_Debug;

        public delegate void EvHandler_Ex(string Message, Exception ex);
        /// <summary>
        /// Raised from every catch block with the exception that was caught, before any rethrow
        /// happens.
        /// </summary>
        public event EvHandler_Ex? EvrinoEv_Log_Error;

        /// <summary>
        /// It is read-only and set only by the constructors, so one instance keeps the same throw
        /// policy for its whole lifetime.
        /// </summary>
        private readonly bool debugThrow;

        public ApiReader_v2()
        {
            debugThrow = false;
        }
        /// <summary>
        /// Pass true to have exceptions rethrown after logging and, in most methods, a non-success
        /// status turned into a thrown exception.
        /// </summary>
        public ApiReader_v2(bool DebugThrow)
        {
            debugThrow = DebugThrow;
        }

        /// <summary>
        /// Result is "-" on any failure, so callers should check the return value rather than the
        /// text.
        /// </summary>
        public bool GetString(string ApiUrl, out string? Result)
        {
            using HttpClient c = new();
            // Using .Result here means a transport error reaches the catch as an
            // AggregateException wrapping the real cause.
            try
            {
                // === GET String ===
                HttpResponseMessage httpResponseMessage = c.GetAsync(ApiUrl).Result;
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    Result = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                    return true;
                }
                else
                {
                    // A non-success status is not thrown in this method even when debugThrow is
                    // set.
                    Result = "-";
                    EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                    return false;
                }
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke("GetString WebApi", ex);
                Result = "-";
                // Rethrows with the original stack trace after the error event has fired.
                if (debugThrow) throw;
                return false;
            }
        }
        public bool GetString(string ApiUrl, Dictionary<string, string>? Headers, out string? Result)
        {
            using HttpClient c = new();
            // Header errors, such as a content header like Content-Type placed on request
            // defaults, throw before the try and are not logged.
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);
            try
            {
                HttpResponseMessage httpResponseMessage = c.GetAsync(ApiUrl).Result;
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    Result = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                    return true;
                }
                else
                {
                    Result = "-";
                    EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                    return false;
                }
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke("GetString WebApi", ex);
                Result = "-";
                if (debugThrow) throw;
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the call succeeds and EVRINO_Convert.ToInt_Nullable yields a
        /// value. Otherwise Result is null, not "-".
        /// </summary>
        public bool GetInt(string ApiUrl, out int? Result)
        {
            // The comparison with true is redundant but harmless; a false result skips parsing
            // entirely.
            if (GetString(ApiUrl, out string? S) == true)
            {
                int? i = EVRINO_Convert.ToInt_Nullable(S);
                if (i != null)
                {
                    Result = i.Value;
                    return true;
                }
            }
            Result = null;
            return false;
        }
        /// <summary>
        /// Any failure, whether of the request or of parsing, gives a null Result and false.
        /// </summary>
        public bool GetBool(string ApiUrl, out bool? Result)
        {
            if (GetString(ApiUrl, out string? S) == true)
            {
                bool? b = EVRINO_Convert.ToBool_Nullable(S);
                if (b != null)
                {
                    Result = b.Value;
                    return true;
                }
            }
            Result = null;
            return false;
        }

        /// <summary>
        /// Posts PostData as a UTF-8 application/json body and returns the response text, with "-"
        /// on failure.
        /// </summary>
        public bool PostString(string ApiUrl, string PostData, out string? Result)
        {
            using HttpClient c = new();
            try
            { 
                // preparing the POST
                StringContent httpContent = new(PostData, Encoding.UTF8, "application/json");

                // === POST String ===
                HttpResponseMessage httpResponseMessage = c.PostAsync(ApiUrl, httpContent).Result;

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    Result = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                    return true;
                }
                else
                {
                    Result = "-";
                    EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                    // Under debugThrow the status is turned into an exception inside the try, so
                    // the catch below logs it and rethrows it.
                    if (debugThrow)
                    {
                        string s = $"Для URL '{ApiUrl}' получен ошибочный код ответа '{httpResponseMessage.StatusCode} - {httpResponseMessage.StatusCode}'";
                        throw new Exception(s);
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = "-";
                if (debugThrow) throw;
                return false;
            }
        }
        /// <summary>
        /// Parses the response text of PostString with EVRINO_Convert.ToInt_Nullable; an unparsable
        /// body gives null and false.
        /// </summary>
        public bool PostInt(string ApiUrl, string PostData, out int? Result)
        {
            if (PostString(ApiUrl, PostData, out string? S))
            {
                int? i = EVRINO_Convert.ToInt_Nullable(S);
                if (i != null)
                {
                    Result = i.Value;
                    return true;
                }
            }
            Result = null;
            return false;
        }
        /// <summary>
        /// Works like PostInt, but parses the response text as a bool.
        /// </summary>
        public bool PostBool(string ApiUrl, string PostData, out bool? Result)
        {
            if (PostString(ApiUrl, PostData, out string? S))
            {
                bool? b = EVRINO_Convert.ToBool_Nullable(S);
                if (b != null)
                {
                    Result = b.Value;
                    return true;
                }
            }
            Result = null;
            return false;
        }

        /// <summary>
        /// Requests JSON and deserializes it into T; a non-success status or a null result throws
        /// under debugThrow, and otherwise gives false.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, out T? Result)
        {
            using HttpClient c = new();

            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // Setting BaseAddress requires an absolute URL; new Uri runs before the try, so a bad
            // URL throws to the caller unlogged.
            c.BaseAddress = new Uri(ApiUrl);

            try
            {
                // GetAwaiter().GetResult() surfaces the original exception rather than an
                // AggregateException.
                HttpResponseMessage response = c.GetAsync(ApiUrl).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    // An empty or malformed body throws JsonException inside the try, which goes
                    // to the catch rather than the not-200 path.
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                // This point is reached both for a non-success status and for a body that
                // deserializes to null, with the same debug text.
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                if (debugThrow) throw new Exception($"Для URL '{ApiUrl}' получен ошибочный код ответа '{response.StatusCode} - {response.StatusCode}'");
                return false;
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }
        /// <summary>
        /// Adds optional extra headers and a per-request timeout to the JSON GET; a null
        /// TimeoutSeconds keeps the HttpClient default timeout.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, Dictionary<string, string>? Headers, out T? Result, int? TimeoutSeconds = null)
        {
            using HttpClient c = new();
            
            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // TimeSpan normalizes the seconds, so 90 becomes 1 minute 30; zero or a negative value
            // makes the Timeout setter throw before the try, straight to the caller.
            if (TimeoutSeconds != null) c.Timeout = new TimeSpan(0, 0, TimeoutSeconds.Value);
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);

            c.BaseAddress = new Uri(ApiUrl);

            try
            {
                // When the timeout elapses, the wait ends with a TaskCanceledException, which the
                // catch logs.
                HttpResponseMessage response = c.GetAsync(ApiUrl).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                if (debugThrow) throw new Exception($"Для URL '{ApiUrl}' получен ошибочный код ответа '{response.StatusCode} - {response.StatusCode}'");
                return false;
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }
        /// <summary>
        /// Like the headers-and-timeout overload, but StatusCode reports the HTTP status, or 0 when
        /// no response was received.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, Dictionary<string, string>? Headers, out int StatusCode, out T? Result, int? TimeoutSeconds = null)
        {
            using HttpClient c = new();
            
            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            if (TimeoutSeconds != null) c.Timeout = new TimeSpan(0, 0, TimeoutSeconds.Value);
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);

            c.BaseAddress = new Uri(ApiUrl);

            try
            {
                HttpResponseMessage response = c.GetAsync(ApiUrl).GetAwaiter().GetResult();
                
                // Assigned before the success check, so a failing status such as 500 is still
                // visible to the caller while Result stays default.
                StatusCode = (int)response.StatusCode;
                
                if (response.IsSuccessStatusCode)
                {
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                if (debugThrow) throw new Exception($"Для URL '{ApiUrl}' получен ошибочный код ответа '{response.StatusCode} - {response.StatusCode}'");
                return false;
            }
            catch (Exception ex)
            {
                // A timeout, a DNS failure or a JSON parse error all land here, so a 0 does not
                // always mean that no response arrived: a body that fails to parse after a 200
                // also ends with 0.
                StatusCode = 0;
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }
        
        /// <summary>
        /// Posts PostData as UTF-8 JSON with no extra headers and deserializes the response into T.
        /// </summary>
        public bool PostMyType<T>(string ApiUrl, string PostData, out T? Result)
        {
            using HttpClient c = new();
            try
            {
                StringContent httpContent = new(PostData, Encoding.UTF8, "application/json");
                    
                HttpResponseMessage response = c.PostAsync(ApiUrl, httpContent).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                // This throw is caught by the enclosing catch, which fires the error event and
                // rethrows it.
                if (debugThrow)
                {
                    string s = $"Для URL '{ApiUrl}' получен ошибочный код ответа '{response.StatusCode} - {response.StatusCode}'";
                    throw new Exception(s);
                }
                return false;
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }
        /// <summary>
        /// The fullest POST variant, which combines extra headers, an Accept: application/json
        /// header, an optional timeout and the returned status code.
        /// </summary>
        public bool PostMyType<T>(string ApiUrl, string PostData, Dictionary<string, string>? Headers, out int StatusCode, out T? Result, int? TimeoutSeconds = null)
        {
            using HttpClient c = new();

            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // The same timeout rule applies as for GET: the value must be positive or the setter
            // throws before the try.
            if (TimeoutSeconds != null) c.Timeout = new TimeSpan(0, 0, TimeoutSeconds.Value);
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);

            // BaseAddress does not affect the absolute ApiUrl passed to PostAsync, but it still
            // requires ApiUrl to be absolute.
            c.BaseAddress = new Uri(ApiUrl);
            
            try
            {
                StringContent httpContent = new(PostData, Encoding.UTF8, "application/json");
                    
                HttpResponseMessage response = c.PostAsync(ApiUrl, httpContent).GetAwaiter().GetResult();
                
                // The status is recorded before deserialization, so it stays correct when the body
                // turns out to be null.
                StatusCode = (int)response.StatusCode;
                
                if (response.IsSuccessStatusCode)
                {
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                if (debugThrow)
                {
                    string s = $"Для URL '{ApiUrl}' получен ошибочный код ответа '{response.StatusCode} - {response.StatusCode}'";
                    throw new Exception(s);
                }
                return false;
            }
            catch (Exception ex)
            {
                // Reset to 0 because the try may have failed before StatusCode was assigned; under
                // debugThrow the caller sees the exception instead.
                StatusCode = 0;
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }
    }
}
