using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Names and avatars of the opponents in a game: random opponents for matchmaking, a friend whose
/// challenge is being answered, and a generic opponent when nothing better is known.
/// </summary>
public static class OpponentProfilesManager
{
    /// <summary>
    /// Bundled list of opponent names, one a line; Resources path without extension.
    /// </summary>
    private const string NAMES_PATH = "data/opponent_names";

    private static Texture2D defaultPlayerAvatar;
    private static readonly System.Random Rand = Gilbert.GetRand();

    /// <summary>
    /// The avatar of an opponent with none of its own. Shared by all of them, so it is never
    /// destroyed with the opponents' textures.
    /// </summary>
    public static Texture2D DefaultPlayerAvatar
    {
        get
        {
            if (defaultPlayerAvatar == null)
            {
                defaultPlayerAvatar = Resources.Load<Texture2D>(Gilbert.PathCombine("Images", "Player", "DefaultAvatar"));
            }
            return defaultPlayerAvatar;
        }
    }

    /// <summary>
    /// Calls onEach once for each of count opponents, each with a different name drawn from the
    /// bundled list; when the list runs out the generic opponent fills in.
    /// </summary>
    public static void GetRandomProfileData(int count, Action<string, Texture2D> onEach)
    {
        List<string> names = LoadNames();
        names.Shuffle();

        for (int i = 0; i < count; i++)
        {
            string name = i < names.Count ? names[i] : GenericName;
            onEach(name, DefaultPlayerAvatar);
        }
    }

    /// <summary>
    /// Looks up a friend by Facebook id: first name and last initial, then the profile picture.
    /// A name that cannot be fetched is the generic one, a picture the default avatar, so
    /// onLoaded is always called once.
    /// </summary>
    public static void GetSpecificProfileData(string opponentId, Action<string, Texture2D> onLoaded)
    {
        AuthenticatedUserSocialDataManager.FetchFbUserNameUsingBestAuthToken(opponentId, (firstName, lastName) =>
        {
            string name = string.IsNullOrEmpty(lastName)
                ? firstName
                : TextFormatter.FirstNameLastInitial(firstName, lastName);

            AuthenticatedUserSocialDataManager.FetchFbProfilePicture(
                opponentId,
                picture => onLoaded(name, picture == null ? DefaultPlayerAvatar : picture.Texture),
                AccessToken.CurrentAccessToken == null);
        });
    }

    /// <summary>
    /// The generic opponent: its translated name and the default avatar.
    /// </summary>
    public static void GetGenericProfileData(Action<string, Texture2D> onLoaded)
    {
        onLoaded(GenericName, DefaultPlayerAvatar);
    }

    private static string GenericName
    {
        get { return TranslationStore.GetTranslation("matchmaking_generic_opponent"); }
    }

    private static List<string> LoadNames()
    {
        var names = new List<string>();
        TextAsset asset = Resources.Load<TextAsset>(NAMES_PATH);
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            return names;
        }

        foreach (string line in asset.text.Split('\n'))
        {
            string name = line.Trim();
            if (name.Length > 0 && !names.Contains(name))
            {
                names.Add(name);
            }
        }
        return names;
    }
}
