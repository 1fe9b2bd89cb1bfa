/*
 * Sends GET and POST requests over one shared HttpClient and returns the response body as a
 * string, byte array or stream, chosen by the generic type argument. Each generic method resolves
 * T through GetTypeFor, sends the request, throws NPRuntimeException on a non-success status, then
 * reads the content in the matching form. The protocol overload encrypts and URL-encodes a
 * request, passes the address through ServerConfig.Route, posts it via the string overload asking
 * for bytes, and decrypts the reply to UTF-8 text.
 */
using DistanceMobileCore.Net.Protocols.Old;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace DistanceMobileCore.Lib
{
    public class HttpCommunicator
    {
        /// <summary>
        /// One client serves every call on this instance, so the timeout and user agent set in the
        /// constructor apply to all its requests.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Seconds, turned into the client timeout by TimeSpan.FromSeconds in the constructor.
        /// </summary>
        private readonly int timeout = 10;
        private readonly string myAgent = "Dist/" + AppInfo.AppVersion + " " + AppInfo.OsType + "/" + AppInfo.OsVersion + " (Browser Mobile)";

        /// <summary>
        /// Selects which ReadAs method reads the response content.
        /// </summary>
        private enum HttpReturnType { STRING, BYTES, STREAM}

        public HttpCommunicator()
        {
            client.Timeout = TimeSpan.FromSeconds(timeout);
            client.DefaultRequestHeaders.UserAgent.ParseAdd(myAgent);
        }

        public async Task<T> Get<T> (Uri uri)
        {
            try
            {
                // Resolving the type before sending means an unsupported T throws before any
                // network traffic.
                var type = GetTypeFor<T>();
                var response = await client.GetAsync(uri);

                if (!response.IsSuccessStatusCode)
                {
                    throw new NPRuntimeException("Http Request not successful");
                }
                
                switch (type)
                {
                    case HttpReturnType.STRING:
                        return (T)Convert.ChangeType(await response.Content.ReadAsStringAsync(), typeof(T));
                    case HttpReturnType.BYTES:
                        return (T)Convert.ChangeType(await response.Content.ReadAsByteArrayAsync(), typeof(T));
                    case HttpReturnType.STREAM:
                        // The stream is cast through object because C# rejects a direct cast from
                        // Stream to an unconstrained type parameter.
                        return (T)(object)await response.Content.ReadAsStreamAsync();
                    default: throw new NPRuntimeException("Http Request unsuccessful reason: Should never happen unwanted type");
                }
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack trace kept; the catch adds
                // nothing else.
                throw;
            }
        }

        public async Task<T> Post <T>(Uri uri, byte[] value)
        {
            try
            {
                var type = GetTypeFor<T>();
                // The bytes are sent as they are, with no content type set here.
                var content = new ByteArrayContent(value);
                var response = await client.PostAsync(uri, content);

                if (!response.IsSuccessStatusCode)
                {
                    throw new NPRuntimeException("Http Request not successful");
                }

                switch (type)
                {
                    case HttpReturnType.STRING:
                        return (T)Convert.ChangeType(await response.Content.ReadAsStringAsync(), typeof(T));
                    case HttpReturnType.BYTES:
                        return (T)Convert.ChangeType(await response.Content.ReadAsByteArrayAsync(), typeof(T));
                    case HttpReturnType.STREAM:
                        return (T)(object)await response.Content.ReadAsStreamAsync();
                    default: throw new NPRuntimeException("Http Request unsuccessful reason: Should never happen unwanted type");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<T> Post <T>(Uri uri, string value)
        {
            try
            {
                var type = GetTypeFor<T>();
                // The string is written as it is, so the caller must pass it already encoded, as
                // the protocol overload does.
                var content = new StringContent(value, Encoding.UTF8, "application/x-www-form-urlencoded"); //System.Web.HttpUtility.UrlEncode converts whitespace to '+' which is what's necessary for requests with this mimetype
                var response = await client.PostAsync(uri, content);

                if (!response.IsSuccessStatusCode)
                {
                    throw new NPRuntimeException("Http Request not successful");
                }

                switch (type)
                {
                    case HttpReturnType.STRING:
                        return (T)Convert.ChangeType(await response.Content.ReadAsStringAsync(), typeof(T));
                    case HttpReturnType.BYTES:
                        return (T)Convert.ChangeType(await response.Content.ReadAsByteArrayAsync(), typeof(T));
                    case HttpReturnType.STREAM:
                        return (T)(object)await response.Content.ReadAsStreamAsync();
                    default: throw new NPRuntimeException("Http Request unsuccessful reason: Should never happen unwanted type");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Post(Uri uri, BaseProtocol protocol)
        {
            try
            {
                string value = CommunicatorCrypter.RandomKeyOldEncrypt(protocol.GetRequest());
                uri = ServerConfig.Route(uri);

                // Asking for byte[] hands the raw reply straight to decryption with no text
                // decoding in between; a non-success status throws from here.
                byte[] resultBytes = await Post<byte[]>(uri, System.Web.HttpUtility.UrlEncode(value));

                string resultString = Encoding.UTF8.GetString(CommunicatorCrypter.RandomKeyDecrypt(resultBytes));

                return resultString;
            } catch (Exception )
            {
                // Any failure in encryption, routing, sending or decryption, including the inner
                // NPRuntimeException, is replaced by this one message, so callers never see the
                // original cause.
                throw new NPRuntimeException("Error in HttpCommunicator Post() method");
            }
        }

        private HttpReturnType GetTypeFor<T>()
        {
            // Matches on the full type name, so only these exact types pass; Get<MemoryStream>,
            // for example, reaches the default and throws even though MemoryStream is a Stream.
            switch (typeof(T).ToString())
            {
                case "System.String":
                    return HttpReturnType.STRING;
                case "System.Byte[]":
                    return HttpReturnType.BYTES;
                case "System.IO.Stream":
                    return HttpReturnType.STREAM;
                default:
                    throw new NPRuntimeException("Specified HttpReturnType cannot be handled, must be System.String, System.Byte[] or System.IO.Stream");
            }
        }
    }
}
