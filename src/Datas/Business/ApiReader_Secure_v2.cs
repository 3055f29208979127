/*
 * Performs blocking HTTP GET and POST requests, reporting success as a bool and returning the
 * response through an out parameter as raw text, a parsed int or bool, or a JSON-deserialized T.
 * The POST methods and the GetMyType and PostMyType overloads send Basic authentication built from
 * User and Password. Every call creates and disposes its own HttpClient, so no headers or
 * connections carry over between calls. The only state shared across calls is the debugThrow flag
 * fixed at construction and the two log events. GetInt, GetBool, PostInt and PostBool call
 * GetString or PostString and then convert the text.
 */
using System.Text;
using System.Text.Json;

using EVRINO.Units_Core;

namespace EVRINO.PlayHelper.Datas
{
    public class ApiReader_Secure_v2
    {
        public delegate void EvHandler(string Message);
        /// <summary>
        /// Raised with a fixed Russian status text on both the success and the non-success path;
        /// the ?. invocation means nothing happens when there are no subscribers.
        /// </summary>
        public event EvHandler? EvrinoEv_Log_Debug;

        public delegate void EvHandler_Ex(string Message, Exception ex);
        /// <summary>
        /// Receives a context text plus the caught exception, and it is raised before any rethrow,
        /// so subscribers see the failure even when debugThrow then propagates it.
        /// </summary>
        public event EvHandler_Ex? EvrinoEv_Log_Error;

        /// <summary>
        /// When true, the catch blocks rethrow after logging, and some methods also throw on a
        /// non-success status; when false, every failure ends as a false return.
        /// </summary>
        private readonly bool debugThrow;

        /// <summary>
        /// Failures are logged and turned into a false return rather than thrown.
        /// </summary>
        public ApiReader_Secure_v2()
        {
            debugThrow = false;
        }
        public ApiReader_Secure_v2(bool DebugThrow)
        {
            debugThrow = DebugThrow;
        }

        /// <summary>
        /// On success Result holds the whole body as text; on a non-success status or an exception
        /// it is "-" and the method returns false.
        /// </summary>
        public bool GetString(string ApiUrl, out string? Result)
        {
            using HttpClient c = new();
            // Blocking on .Result wraps a network failure in an AggregateException, so the error
            // event receives the wrapper rather than the inner exception.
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
                    // A non-success status only yields false and a debug message here; it is never
                    // thrown, whatever debugThrow is.
                    Result = "-";
                    EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
                    return false;
                }
            }
            catch (Exception ex)
            {
                EvrinoEv_Log_Error?.Invoke("GetString WebApi", ex);
                Result = "-";
                // A bare throw keeps the original stack trace; Result has already been set to "-"
                // but the caller will not see it.
                if (debugThrow) throw;
                return false;
            }
        }
        public bool GetString(string ApiUrl, Dictionary<string, string>? Headers, out string? Result)
        {
            using HttpClient c = new();
            // Headers are added before the try, so an invalid header name or value throws straight
            // to the caller, without the error event and regardless of debugThrow.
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
        /// value. Otherwise Result is null, never the "-" placeholder.
        /// </summary>
        public bool GetInt(string ApiUrl, out int? Result)
        {
            // When GetString returns false its "-" text is discarded here and never reaches the
            // converter.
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
        /// Follows the same path as GetInt, but parses the body with
        /// EVRINO_Convert.ToBool_Nullable, so an unparsable body also gives false with a null
        /// Result.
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
        /// The body is sent as UTF-8 with content type application/json, and credentials travel in
        /// an Authorization header on the client.
        /// </summary>
        public bool PostString(string ApiUrl, string PostData, string User, string Password, out string? Result)
        {
            using HttpClient c = new();

            try
            {
                // User and Password are joined with a colon, ASCII-encoded and Base64-encoded; for
                // example "a" and "b" give "a:b", which becomes "YTpi" and is sent as "Basic
                // YTpi".
                string authenticationString = User + ":" + Password;
                string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
                c.DefaultRequestHeaders.Add("Authorization", "Basic " + base64String);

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
                    // This exception is thrown inside the try, so the method's own catch logs it
                    // through the error event and then rethrows it.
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
        public bool PostInt(string ApiUrl, string PostData, string User, string Password, out int? Result)
        {
            // Any exception that PostString rethrows under debugThrow passes through here
            // unchanged.
            if (PostString(ApiUrl, PostData, User, Password, out string? S))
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
        public bool PostBool(string ApiUrl, string PostData, string User, string Password, out bool? Result)
        {
            if (PostString(ApiUrl, PostData, User, Password, out string? S))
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
        /// Deserializes a JSON body into T. Under debugThrow a non-success status still returns
        /// false without throwing, and only exceptions are rethrown.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, string User, string Password, out T? Result)
        {
            using HttpClient c = new();

            string authenticationString = User + ":" + Password;
            string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64String);
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // new Uri runs outside the try, so a relative or malformed ApiUrl throws
            // UriFormatException directly to the caller.
            c.BaseAddress = new Uri(ApiUrl);

            try
            {
                // GetAwaiter().GetResult() rethrows the original exception instead of an
                // AggregateException, so the error event gets, for example, the
                // HttpRequestException itself.
                HttpResponseMessage response = c.GetAsync(ApiUrl).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    // System.Text.Json with default options matches property names
                    // case-sensitively; an empty or malformed body throws JsonException, which the
                    // catch below handles.
                    T? u = JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (u != null)
                    {
                        Result = u;
                        EvrinoEv_Log_Debug?.Invoke("Данные успешно считаны");
                        return true;
                    }
                }
                // This point is reached both on a non-success status and when the body
                // deserializes to null, for example the literal JSON null, and the same debug text
                // is logged in both cases.
                Result = default;
                EvrinoEv_Log_Debug?.Invoke("Код возврата не 200");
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
        /// Extends the previous overload with extra headers, and under debugThrow it throws when
        /// the status is not a success or the body deserializes to null.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, string User, string Password, Dictionary<string, string>? Headers, out T? Result)
        {
            using HttpClient c = new();

            string authenticationString = User + ":" + Password;
            string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64String);
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // Headers are added after the Authorization and Accept setup and before the try, so a
            // duplicate or invalid header throws to the caller without being logged.
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);

            c.BaseAddress = new Uri(ApiUrl);

            try
            {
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
                // This exception is caught by the method's own catch, so it is also logged through
                // the error event before it is rethrown.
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
        /// StatusCode lets the caller tell an HTTP error from a transport failure: it holds the
        /// numeric response status whenever a response arrives, and 0 when an exception occurs.
        /// </summary>
        public bool GetMyType<T>(string ApiUrl, string User, string Password, Dictionary<string, string>? Headers, out int StatusCode, out T? Result)
        {
            using HttpClient c = new();

            string authenticationString = User + ":" + Password;
            string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
            c.DefaultRequestHeaders.Accept.Clear();
            c.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64String);
            c.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            if (Headers != null && Headers.Any()) foreach (KeyValuePair<string, string> h in Headers) c.DefaultRequestHeaders.Add(h.Key, h.Value);

            c.BaseAddress = new Uri(ApiUrl);

            try
            {
                HttpResponseMessage response = c.GetAsync(ApiUrl).GetAwaiter().GetResult();

                // This is set before the success check, so a 404 response reports 404 here while
                // Result stays default.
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
                // An out parameter must be assigned on every path, and no response exists here, so
                // 0 marks a failure before any status was received, such as a DNS error or
                // timeout.
                StatusCode = 0;
                EvrinoEv_Log_Error?.Invoke($"Ошибка получения данных с Api", ex);
                Result = default;
                if (debugThrow) throw;
                return false;
            }
        }

        /// <summary>
        /// No Accept header is set here, and a non-success status returns false even under
        /// debugThrow; only exceptions are rethrown.
        /// </summary>
        public bool PostMyType<T>(string ApiUrl, string User, string Password, string PostData, out T? Result)
        {
            using HttpClient c = new();
            try
            {
                string authenticationString = User + ":" + Password;
                string base64String = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenticationString));
                // The Authorization header is built inside the try, so an encoding failure here
                // would still be logged through the error event.
                c.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64String);

                // preparing the POST
                StringContent httpContent = new(PostData, Encoding.UTF8, "application/json");

                // The request body is sent as UTF-8 JSON, and the response body is parsed into T
                // in the same way as in GetMyType.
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
    }
}
