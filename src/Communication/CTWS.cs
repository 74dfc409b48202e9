/*
 * Sends a PostDataBlob as an XML POST to the configured service URL and parses the reply into a
 * ResponseDataBlob. Config is set by Unity property injection and must be present before Post is
 * called. Under interception, the HandleError attribute turns failures into CTDSException.
 */
using System.IO;
using System.Net;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Interceptors;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Communication
{
    [HandleError]
    public class CTWS : ICTWS
    {
        [Dependency]
        public AppConfig Config { private get; set; }

        public ResponseDataBlob Post(PostDataBlob dataBlob)
        {
            var request = WebRequest.Create(Config.ServiceUrl);
            request.Method = "POST";
            request.ContentType = "application/xml";
            // The request stream is disposed before GetResponse is called, which completes the
            // request body.
            using (var requestStream = request.GetRequestStream())
            {
                dataBlob.WriteTo(requestStream);
            }
            using (var response = request.GetResponse())
            {
                var responseStream = response.GetResponseStream();
                // The reply is parsed inside the using block because disposing the response closes
                // its stream.
                return ResponseDataBlob.ReadFrom(responseStream);
            }
        }
    }
}
