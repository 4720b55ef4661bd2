/*
 * Registers the player with the Gigya accounts service in three web requests run in order by one
 * coroutine. initRegistration returns a registration token. register then sends the email, a newly
 * generated password and the profile and data fields, built as JSON from the setters' tables,
 * together with that token. finalizeRegistration completes the registration with the token held
 * after the register reply. The component's object survives scene loads and destroys itself on
 * every exit path: no network, a failed step, a stopping error code, or completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

class GigyaResponse
{
  public string regToken;
  public int statusCode;
  public int errorCode;
  public string statusReason;
  public string callId;
  public string time;
  public bool newUser;
  public string UID;
  public bool isRegistered;

  /// <summary>
  /// JsonUtility.FromJsonOverwrite fills this object, so only fields whose names match the reply's
  /// keys change; errorCode starts at 0, so a reply without it reads as no error.
  /// </summary>
  public GigyaResponse()
  {
    errorCode = 0;
  }
}

public class SPTNGPII : MonoBehaviour
{
  private const string GIGYA_APIKEY = "YOUR_GIGYA_API_KEY";
  private const string GIGYA_SECRET = "YOUR_GIGYA_SECRET";
  private const string GIGYA_USER_KEY = "YOUR_GIGYA_USER_KEY";
  /// <summary>
  /// Slot {0} takes the accounts method name and slot {1} any extra query parameters, each
  /// beginning with "&amp;".
  /// </summary>
  private const string GIGYA_URL = "https://accounts.us1.gigya.com/accounts.{0}?apiKey=" + GIGYA_APIKEY + "&secret=" + GIGYA_SECRET + "{1}";
  Hashtable mProfileFields = new Hashtable();
  Hashtable mDataFields = new Hashtable();

  IEnumerator SendToServer()
  {
    // keep alive
    DontDestroyOnLoad(this);

    // is gigya reachable
    if (Application.internetReachability == NetworkReachability.NotReachable)
    {
      Debug.LogWarning("Gigya not reachable.");
      //  we're done
      Destroy(gameObject);
      yield break;
    }

    // initRegistration
    WWW request = new WWW(string.Format(GIGYA_URL, "initRegistration", string.Empty));
    yield return request;
    if (!String.IsNullOrEmpty(request.error))
    {
      Debug.LogWarning("There was an error sending initRegistration to Gigya: Response:\n" + request.error);
      //  we're done
      Destroy(gameObject);
      yield break;
    }
    GigyaResponse gigyaResponse = new GigyaResponse();
    // This one object is reused, and the register reply later overwrites it; a field absent from
    // that reply keeps its initRegistration value, regToken included.
    JsonUtility.FromJsonOverwrite(request.text, gigyaResponse);
    // Only a positive errorCode stops the run here; zero or a negative value goes on to register.
    if (gigyaResponse.errorCode > 0)
    {
      UnityEngine.Debug.Log("1 : " + request.text);
      //  we're done
      Destroy(gameObject);
      yield break;
    }

    // register
    request = new WWW
    (
      string.Format
      (
        GIGYA_URL,
        "register",
        "&data=" + WWW.EscapeURL(GetData()) + "&email=" + WWW.EscapeURL(mProfileFields["email"].ToString()) + "&password=" + WWW.EscapeURL(NewUserPassword()) + "&profile=" + WWW.EscapeURL(GetProfile()) + "&regToken=" + gigyaResponse.regToken
      )
    );
    yield return request;
    if (!String.IsNullOrEmpty(request.error))
    {
      Debug.LogWarning("There was an error sending register to Gigya: Response:\n" + request.error);
      //  we're done
      Destroy(gameObject);
      yield break;
    }
    JsonUtility.FromJsonOverwrite(request.text, gigyaResponse);
    // Only this code stops the run after register, and it is logged as an existing registration;
    // any other error code still reaches finalizeRegistration.
    if (gigyaResponse.errorCode == 400009)
    {
      UnityEngine.Debug.Log("Already Gigya registered.");
      //  we're done
      Destroy(gameObject);
      yield break;
    }

    // finalizeRegistration
    request = new WWW(string.Format(GIGYA_URL, "finalizeRegistration", "&regToken=" + gigyaResponse.regToken));
    yield return request;
    if (!String.IsNullOrEmpty(request.error))
    {
      Debug.LogWarning("There was an error sending finalizeRegistration to Gigya: Response:\n" + request.error);
      //  we're done
      Destroy(gameObject);
      yield break;
    }

    // done
    Destroy(gameObject);
  }

  /// <summary>
  /// Call this after the setters, because GetData and GetProfile read the tables when the coroutine
  /// reaches the register step.
  /// </summary>
  public void Send()
  {
    StartCoroutine(SendToServer());
  }

  /// <summary>
  /// Each registration gets a password of its own from a cryptographic random source, so no two
  /// accounts share one and none is stored in the app.
  /// </summary>
  string NewUserPassword()
  {
    // 24 bytes, a multiple of 3, encode to exactly 32 Base64 characters with no padding.
    byte[] bytes = new byte[24];
    using (RandomNumberGenerator random = RandomNumberGenerator.Create())
    {
      random.GetBytes(bytes);
    }
    return Convert.ToBase64String(bytes);
  }

  /* Dynamic fields */

  public void setPlayerId(string value)
  {
    // Hashtable.Add throws on a key already present, so each setter can run only once per sender.
    mDataFields.Add("playerId", value);
  }

  public void setProductVersion(string value)
  {
    mDataFields.Add("productVersion", value);
  }

  string GetData()
  {
    // The object always opens with "mobilereg":1, so every added field is written with a leading
    // comma.
    var buffer = "{\"mobilereg\":1";
    foreach (var item in mDataFields)
    {
      buffer += "," + string.Format("\"{0}\":\"{1}\"", ((DictionaryEntry)item).Key, ((DictionaryEntry)item).Value);
    }
    return buffer + "}";
  }

  /* Profile Fields */

  public void setEmail(string value)
  {
    mProfileFields.Add("email", value);
  }

  public void setFirstName(string value)
  {
    mProfileFields.Add("firstName", value);
  }

  public void setLastName(string value)
  {
    mProfileFields.Add("lastName", value);
  }

  string GetProfile()
  {
    var buffer = "{";
    // n counts the fields written so far, so a comma goes before every field but the first; keys
    // follow Hashtable enumeration order, not the order of the setter calls.
    var n = 0;
    foreach (var item in mProfileFields)
    {
      if (n++ > 0)
      {
        buffer += ",";
      }
      buffer += string.Format("\"{0}\":\"{1}\"", ((DictionaryEntry)item).Key, ((DictionaryEntry)item).Value);
    }
    return buffer + "}";
  }
}
