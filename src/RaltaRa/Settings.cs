/*
 * Lazily created shared holder for an endpoint and auth token; URLFor joins endpoint and path with
 * no separator added.
 */
namespace RaltaRa {
    public class Settings {
    // instance
    public static Settings _instance;
    public static Settings Instance {
        get {
            if (_instance == null) {
                _instance = new Settings();
            }
            return _instance;
        }
    }

    // Properties
    public string Endpoint;
    public string AuthToken;

    // Methods
    public string URLFor(string path) {
      return Endpoint+path;
    }
  }
}
