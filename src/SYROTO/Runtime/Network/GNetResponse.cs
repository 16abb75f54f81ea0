/*
 * Plain holder for a finished request's result. Success is true only for HTTP 200, so other 2xx
 * codes count as failures.
 */
namespace SYROTO.Runtime.Network {
    public class GNetResponse {
        public string url;
        public int code;
        public string method;
        public string text;
        public byte[] data;
        public string error;

        public bool Success {
            get {
                return code == 200;
            }
        }
    }
}
