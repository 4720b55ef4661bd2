/*
 * Holds one server and analytics configuration, set up in the Unity inspector through serialized
 * private fields and exposed through read-write properties. Url combines host, port and subdomain
 * into the server address.
 */
using UnityEngine;
using com.adjust.sdk;

namespace Model {
  [System.Serializable]
  public class Environment {
    /// <summary>
    /// SerializeField lets Unity save and edit these private fields while code goes through the
    /// properties.
    /// </summary>
    [SerializeField]
    private AdjustEnvironment adjustEnv;

    [SerializeField]
    private bool active;

    [SerializeField]
    private int port;

    [SerializeField]
    private string adjustAppToken;

    [SerializeField]
    private string amazonMobileAnalyticsAppId;

    [SerializeField]
    private string amazonMobileAnalyticsIdentityPoolId;

    [SerializeField]
    private string analogApiKey;

    [SerializeField]
    private string analogEndpoint;

    [SerializeField]
    private string name;

    [SerializeField]
    private string host;

    [SerializeField]
    private string subdomain;

    [SerializeField]
    private string swrveApiKey;

    [SerializeField]
    private int swrveAppId;

    public Environment() {}

    public AdjustEnvironment AdjustEnv {
      get { return adjustEnv; }
      set { adjustEnv = value; }
    }

    public bool Active {
      get { return active; }
      set { active = value; }
    }

    public int Port {
      get { return port; }
      set { port = value; }
    }

    public string AdjustAppToken {
      get { return adjustAppToken; }
      set { adjustAppToken = value; }
    }

    public string AmazonMobileAnalyticsAppId {
      get { return amazonMobileAnalyticsAppId; }
      set { amazonMobileAnalyticsAppId = value; }
    }

    public string AmazonMobileAnalyticsIdentityPoolId {
      get { return amazonMobileAnalyticsIdentityPoolId; }
      set { amazonMobileAnalyticsIdentityPoolId = value; }
    }

    public string AnalogApiKey {
      get { return analogApiKey; }
      set { analogApiKey = value; }
    }

    public string AnalogEndpoint {
      get { return analogEndpoint; }
      set { analogEndpoint = value; }
    }

    public string Name {
      get { return name; }
      set { name = value; }
    }

    public string Host {
      get { return host; }
      set { host = value; }
    }

    public string Subdomain {
      get { return subdomain; }
      set { subdomain = value; }
    }

    public string Url {
      get {
        // With no subdomain, the port is appended unless it is 80 or 443; for example, host "h"
        // with port 8080 gives "h:8080".
        if (string.IsNullOrEmpty(Subdomain))
          return (Port == 80 || Port == 443)
                 ? host
                 : string.Format("{0}:{1}", host, Port);
        // With a subdomain, it replaces the "{SUBDOMAIN}" placeholder in host and the port is not
        // used.
        return host.Replace("{SUBDOMAIN}", Subdomain);
      }
    }

    public string SwrveApiKey {
      get { return swrveApiKey; }
      set { swrveApiKey = value; }
    }

    public int SwrveAppId {
      get { return swrveAppId; }
      set { swrveAppId = value; }
    }
  }
}
