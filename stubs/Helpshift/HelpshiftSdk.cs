// Stand-in for the Helpshift SDK's Helpshift.HelpshiftSdk (not the real SDK): the calls the game
// makes. There is no support service: the user identity, push token and metadata are held, and
// the FAQ and conversation screens, which are native screens, are not shown.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk instance;

        private bool installed;
        private string deviceToken;
        private string userIdentifier;
        private string userName;
        private string email;
        private Dictionary<string, object> metaData = new Dictionary<string, object>();

        private HelpshiftSdk()
        {
        }

        public static HelpshiftSdk getInstance()
        {
            if (instance == null)
            {
                instance = new HelpshiftSdk();
            }
            return instance;
        }

        public void install()
        {
            installed = true;
        }

        public void registerDeviceToken(string deviceToken)
        {
            this.deviceToken = deviceToken;
        }

        public void setUserIdentifier(string identifier)
        {
            userIdentifier = identifier;
        }

        public void setNameAndEmail(string userName, string email)
        {
            this.userName = userName;
            this.email = email;
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            this.metaData = metaData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(metaData);
        }

        public void showFAQs()
        {
            UnityEngine.Debug.Log("Helpshift: the FAQ screen is native and not shown headless");
        }

        public void showConversation()
        {
            UnityEngine.Debug.Log("Helpshift: the conversation screen is native and not shown headless");
        }
    }
}
