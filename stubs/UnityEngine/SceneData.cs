// Part of the Unity engine stand-in (not the real engine): what the scene and prefab files would hold.
// There are none, so when the stand-in creates a component for a scene root or a prefab, every
// [SerializeField] or public field of it that is still null is filled:
// - a component type gets a child object named after the field carrying a new component of that type,
//   filled the same way; that very type already standing on the path up to the root is reused, which
//   ends cycles; an Animator goes on the component's own object; a view the scene holds once is one
//   object for all its fields (SharedInScene: the top bar, the PanelView, the modal stack); a modal's
//   object (a Modal or an IModal) starts inactive; a base class's field whose type a subclass's field
//   refines holds the same component; an abstract component type gets one of the game's concrete
//   kinds of it; interfaces stay null; a transform field's child is scene data like the others;
//   a component field named "...Prefab" holds a prefab asset outside the scene, not a child;
// - a GameObject field gets an empty child named after the field (a component later asked of it is
//   added then, see GameObject.standsForData); a field named after another plus "Container" holds
//   that other field's object, and a text or part sits in the container the code shows and hides it by (InContainers);
// - sprites, textures, materials and fonts get a blank placeholder, and so does the sprite of an Image;
//   a ScrollRect gets a viewport child holding a content child, a Slider a fill area holding a fill;
// - arrays and lists stay empty, but for the few laid out by index (ListSizes) and lists of buttons
//   (one); a list of art holds one blank piece; a data asset (ScriptableObject) is a blank one with
//   empty arrays and lists;
// - strings are empty as the engine serializes them, but for the few the game keys on, which hold the
//   scenes' values (SceneStrings); other values keep their C# defaults, but for the few the scenes set
//   (SceneValues, which also names a field a scene leaves empty); a field the game asks for as a kind of
//   its type holds that kind (SceneKinds); the component a field holds gets the values the scene sets
//   on it there (HeldValues: the bonus power-up slot is of the bonus kind, the event room's global
//   board's row prefab holds a global entry);
// - the Splash's login buttons start hidden, and their clicks call the scene controller's methods the
//   scene wires them to (LoginButtons).
// Once the scene's tree is filled, LayOut puts the Lobby's panels under their PanelView.
// Nothing is woken here: the caller sends Awake/OnEnable once the tree is complete.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneData
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Adds a component (and those it requires) to a new object and fills their fields.</summary>
        public static Component AddFilled(GameObject owner, Type componentType)
        {
            owner.builtFromData = true;
            Component component = owner.AddComponentWithoutMessages(componentType);
            foreach (Component added in owner.ComponentList.ToArray())
            {
                if (!(added is Transform))
                {
                    Fill(added);
                }
            }
            return component;
        }

        /// <summary>
        /// The lists of components that the scenes lay out with a fixed number of elements and the game
        /// fills by index ("Type.field": count; a board of categories and their clues, a stage card's
        /// text and shadow colours, the sparkles a sparkle effect picks from, a title's art for each of
        /// its three tiers, the collectibles bank's seven subjects, the power-up slots and the seven rows of each
        /// slot's strip, an event room's three bet tiers). A list of buttons (the ways a modal closes) holds one. Others stay empty.
        /// </summary>
        private static readonly Dictionary<string, int> ListSizes = new Dictionary<string, int>
        {
            ["View.Categories.cells"] = 3,
            ["View.CategoryCell.questions"] = 5,
            ["View.PowerUps.powerUps"] = 3,
            ["View.Stage.activeTextAndShadowColor"] = 2,
            ["View.Stage.inactiveTextAndShadowColor"] = 2,
            ["View.Sparkles.sparkles"] = 1,
            ["PregamePowerUpSlotsView.powerUpSlots"] = 3,
            ["PregamePowerUpSlotsView.powerUpInfoHolders"] = 3,
            ["PowerUpSlot.powerUpImages"] = 7,
            ["PowerUpSlot.powerUpBonusInfos"] = 7,
            ["View.AchievementTitleButton.disabledTieredPlaques"] = 3,
            ["View.AchievementTitleButton.enabledTieredPlaques"] = 3,
            ["View.AchievementTitleButton.infoPlaqueTieredIcons"] = 3,
            ["JDBankModal.subjectInstantiators"] = 7,
            ["View.EventBetting.bettingButtons"] = 3,
        };

        /// <summary>
        /// The views a scene holds once, that its controllers, modals and flows all point at (the top bar
        /// whose animation queue the controller starts): every field of such a type in the scene is that one object.
        /// </summary>
        private static readonly HashSet<string> SharedInScene = new HashSet<string> { "View.TopBar", "PanelView", "NewModalView" };

        /// <summary>
        /// The strings the scenes set that the game keys on ("Type.field": value; the Lobby's purchase
        /// flow registers its store callbacks under the name the LobbyController removes them by; the
        /// rewarding board's countdown shows its time left under its translation key).
        /// </summary>
        private static readonly Dictionary<string, string> SceneStrings = new Dictionary<string, string>
        {
            ["PurchaseFlow.identifier"] = "lobby",
            ["View.InterpolatedTimeRemaining.langKey"] = "leaderboards.time_left",
        };

        /// <summary>
        /// The other values the scenes set on a component of that very type ("Type.field": value): each
        /// Lobby panel's name (its nav cell and the PanelView's lookup), the Home panel first in view
        /// (the nav bar's order is the names' order), a name's length in the conflict modal and on the
        /// event board, the hidden reset's taps; null: a field the scene leaves empty (the Splash has no top bar).
        /// </summary>
        private static readonly Dictionary<string, object> SceneValues = new Dictionary<string, object>
        {
            ["ShopPanel.panelName"] = View.LobbyPanelName.Store,
            ["RewardsPanel.panelName"] = View.LobbyPanelName.Rewards,
            ["HomePanel.panelName"] = View.LobbyPanelName.Home,
            ["SocialChallengesPanel.panelName"] = View.LobbyPanelName.SocialChallenges,
            ["EventsPanel.panelName"] = View.LobbyPanelName.Events,
            ["PanelView.initialPanelIndex"] = 2,
            ["AuthConflictModal.numCharactersAllowedInName"] = 15,
            ["View.EventLeaderboardEntry.maxLength"] = 15,
            ["View.EventLeaderboardEntryGlobal.maxLength"] = 15,
            ["View.SettingsView.tapsToShowResetUserButton"] = 3,
            ["View.SettingsView.thresholdBetweenTaps"] = 1f,
            ["SplashController.topBar"] = null,
        };

        /// <summary>
        /// The components a scene gives a field as a kind of its type that the game then asks for by that
        /// kind ("Type.field": kind; the save-streak modal charges through its own content animator).
        /// </summary>
        private static readonly Dictionary<string, Type> SceneKinds = new Dictionary<string, Type>
        {
            ["SaveWinStreakModal.modalContentAnimator"] = typeof(SaveWinStreakModalContentAnimator),
        };

        /// <summary>
        /// The values a scene sets on the component that a field holds ("Type.field.itsField": value, an
        /// enum value by its name, a component type for the kind of entry a prefab holds; the bonus column's
        /// slot of the pre-game power-up slots, the event room's global board's rows).
        /// </summary>
        private static readonly Dictionary<string, object> HeldValues = new Dictionary<string, object>
        {
            ["PregamePowerUpSlotsView.powerUpBonusSlot.type"] = "Bonus",
            ["View.EventRoomLeaderboards.globalLeaderboard.entryPrefab"] = typeof(View.EventLeaderboardEntryGlobal),
        };

        /// <summary>
        /// The texts and parts a scene puts inside a container that the code shows and hides them by
        /// ("Type.field": container field; a leaderboard's message, an event board's message, scroller with
        /// its rows and pinned player rows, all hidden with its tab, the coin bank's countdown, notification
        /// bubbles' counts, prices and rewards in their boxes, the final results' totals, a locked event's level).
        /// </summary>
        private static readonly Dictionary<string, string> InContainers = new Dictionary<string, string>
        {
            ["View.Leaderboards.Entries.valrovanMessageText"] = "valrovanMessage",
            ["View.MoneyPot.timeRemainingText"] = "timer",
            ["JDBankModalBank.nextTierAmountText"] = "nextTierAmountContainer",
            ["View.StoreCollection.headerSubtitleText"] = "headerSubtitleContainer",
            ["View.CurrencyButton.currencyAmount"] = "currencyInfoContainer",
            ["View.FacebookSignInButton.rewardQuantityText"] = "rewardContainer",
            ["View.LobbyNotificationButton.notificationText"] = "notificationBubble",
            ["MailboxModal.notificationBubbleCount"] = "notificationBubble",
            ["View.EventBanner.lockedLevel"] = "lockedOverlay",
            ["View.EventBanner.reachLevelToUnlockText"] = "lockedOverlay",
            ["View.FinalResultsRewards.playerXPText"] = "playerXP",
            ["View.FinalResultsRewards.playerCurrencyText"] = "playerCurrency",
            ["View.FinalResultsRewards.eventPlayerPointsText"] = "eventPlayerPoints",
            ["View.LeaderboardEntry.rankChangeText"] = "rankChange",
            ["View.EventLeaderboard.infoMessage"] = "mainContainer",
            ["View.EventLeaderboard.entryContainer"] = "entryContainerScroller",
            ["View.EventLeaderboard.entryContainerScroller"] = "mainContainer",
            ["View.EventLeaderboard.topStickiedEntry"] = "mainContainer",
            ["View.EventLeaderboard.bottomStickiedEntry"] = "mainContainer",
            ["View.AchievementsModalEntry.rewardAmount"] = "currencyRewardContainer",
            ["ValrovanModal.tapAnIconTextLeft"] = "tapAnIconTextContainer",
            ["ValrovanModal.tapAnIconTextRight"] = "tapAnIconTextContainer",
            ["NewValrovanModal.tapAnIconTextLeft"] = "tapAnIconTextContainer",
            ["NewValrovanModal.tapAnIconTextRight"] = "tapAnIconTextContainer",
            ["NewFriendPickerModal.costText"] = "challengeButtonContentWithCost",
            ["View.SocialChallengeInitiateSegment.costText"] = "playButtonWithCost",
        };

        /// <summary>
        /// The Splash's login buttons ("Type.field": "Controller.Method"): hidden until the SplashController
        /// shows the platform's ones, each wired to the method of the scene's controller that its click calls.
        /// </summary>
        private static readonly Dictionary<string, string> LoginButtons = new Dictionary<string, string>
        {
            ["SplashView.guestButton"] = "SplashController.ShowGuestLoginWarningModal",
            ["SplashView.facebookButton"] = "SplashController.TryFacebookLogin",
            ["SplashView.googlePlayButton"] = "SplashController.TryGamePlatformLogin",
            ["SplashView.gameCenterButton"] = "SplashController.TryGamePlatformLogin",
        };

        /// <summary>
        /// What a scene lays out beyond its components' fields: the pages of its PanelView (the Panels the
        /// scene names) are the PanelView's children in their names' order, and the objects made for the
        /// PanelView's own fields (layout group, container, nav bar) stand beside it.
        /// </summary>
        internal static void LayOut(GameObject root)
        {
            PanelView pages = root.GetComponentInChildren<PanelView>(true);
            if (pages == null)
            {
                return;
            }
            while (pages.transform.childCount > 0)
            {
                pages.transform.GetChild(0).SetParent(pages.transform.parent, false);
            }
            List<Panel> named = new List<Panel>(Array.FindAll(root.GetComponentsInChildren<Panel>(true), panel => panel.GetName() != View.LobbyPanelName.None));
            named.Sort((a, b) => a.GetName().CompareTo(b.GetName()));
            foreach (Panel panel in named)
            {
                panel.transform.SetParent(pages.transform, false);
            }
        }

        /// <summary>A list or array of new components, each on its own child named after the field and its index (values: their defaults).</summary>
        private static object MakeList(Type type, string fieldName, GameObject owner, int size)
        {
            Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            System.Collections.IList list = type.IsArray ? Array.CreateInstance(elementType, size) : (System.Collections.IList)Activator.CreateInstance(type);
            for (int i = 0; i < size; i++)
            {
                object element = typeof(Component).IsAssignableFrom(elementType) ? AddFilled(NewChild(owner, fieldName + i), elementType) : elementType.IsValueType ? Activator.CreateInstance(elementType) : MakeValue(elementType, fieldName + i, owner);
                if (type.IsArray)
                {
                    list[i] = element;
                }
                else
                {
                    list.Add(element);
                }
            }
            return list;
        }

        private static void Fill(Component component)
        {
            // An Image in a scene shows its art: the sprite it holds is blank here.
            if (component is UI.Image image && Object.IsNull(image.sprite))
            {
                image.sprite = (Sprite)Placeholder(typeof(Sprite), component.gameObject.name);
            }
            // A ScrollRect in a scene scrolls a content object in a viewport of its own.
            if (component is UI.ScrollRect scrollRect && scrollRect.content == null)
            {
                scrollRect.viewport = (RectTransform)NewChild(component.gameObject, "viewport").transform;
                scrollRect.content = (RectTransform)NewChild(scrollRect.viewport.gameObject, "content").transform;
            }
            // A Slider in a scene fills a fill object in a fill area of its own.
            if (component is UI.Slider slider && slider.fillRect == null)
            {
                slider.fillRect = (RectTransform)NewChild(NewChild(component.gameObject, "Fill Area"), "Fill").transform;
            }
            // What a subclass's fields hold: a base class's field of a base type of one of them (a
            // controller's view, held again by the subclass as its own kind of view) is the same object.
            List<Component> subclassValues = new List<Component>();
            for (Type type = component.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
            {
                List<Component> declaredHere = new List<Component>();
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    object sceneValue;
                    if (IsSerialized(field) && SceneValues.TryGetValue(component.GetType().FullName + "." + field.Name, out sceneValue))
                    {
                        field.SetValue(component, sceneValue);
                        continue;
                    }
                    if (!IsSerialized(field) || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    object value = subclassValues.Find(made => field.FieldType.IsInstanceOfType(made) && made.GetType() != field.FieldType);
                    Type kind;
                    value = value ?? MakeValue(SceneKinds.TryGetValue(component.GetType().FullName + "." + field.Name, out kind) ? kind : Concrete(field.FieldType, component.GetType()), field.Name, component.gameObject);
                    if (value is Component made && !IsEngineType(made.GetType()))
                    {
                        declaredHere.Add(made);
                    }
                    int size;
                    if (!ListSizes.TryGetValue(type.FullName + "." + field.Name, out size) && field.FieldType == typeof(JButton[]))
                    {
                        size = 1;
                    }
                    if (size > 0)
                    {
                        value = MakeList(field.FieldType, field.Name, component.gameObject, size);
                    }
                    string text;
                    if (SceneStrings.TryGetValue(type.FullName + "." + field.Name, out text))
                    {
                        value = text;
                    }
                    if (value != null)
                    {
                        field.SetValue(component, value);
                        SetHeld(value as Component, type.FullName + "." + field.Name);
                    }
                }
                subclassValues.AddRange(declaredHere);
                PutInContainers(component, type);
            }
        }

        /// <summary>What the scene sets on the component a field holds (HeldValues, LoginButtons).</summary>
        private static void SetHeld(Component held, string key)
        {
            if (held == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> entry in HeldValues)
            {
                if (entry.Key.StartsWith(key + "."))
                {
                    FieldInfo field = held.GetType().GetField(entry.Key.Substring(key.Length + 1), InstanceFields);
                    field.SetValue(held, entry.Value is Type kind ? AddFilled((GameObject)field.GetValue(held), kind).gameObject : field.FieldType.IsEnum ? Enum.Parse(field.FieldType, (string)entry.Value) : entry.Value);
                }
            }
            string click;
            if (LoginButtons.TryGetValue(key, out click))
            {
                string[] call = click.Split('.');
                Transform top = held.transform;
                while (top.parent != null)
                {
                    top = top.parent;
                }
                MonoBehaviour controller = Array.Find(top.GetComponents<MonoBehaviour>(), c => c.GetType().Name == call[0]);
                held.GetComponent<UI.Button>().onClick.AddListener(() => Engine.SendMessage(controller, call[1]));
                held.gameObject.SetActiveFlagOnly(false);
            }
        }

        /// <summary>
        /// An object the scene names after another field with "Container" holds that field's object (the
        /// reset button inside the container that hides it until revealed, an info text in its box), and
        /// so does a container that InContainers names.
        /// </summary>
        private static void PutInContainers(Component component, Type type)
        {
            foreach (FieldInfo held in type.GetFields(InstanceFields))
            {
                string named;
                FieldInfo container = type.GetField(InContainers.TryGetValue(type.FullName + "." + held.Name, out named) ? named : held.Name + "Container", InstanceFields);
                GameObject box = container != null ? ObjectOf(container.GetValue(component)) : null;
                GameObject part = box != null ? ObjectOf(held.GetValue(component)) : null;
                if (part != null && part.transform.parent == component.transform)
                {
                    part.transform.SetParent(box.transform, false);
                }
            }
        }

        private static GameObject ObjectOf(object value)
        {
            return value is Component held ? held.gameObject : value as GameObject;
        }

        /// <summary>
        /// An abstract component type stands for one of the game's concrete kinds of it: the one whose
        /// name starts most like the owner's (a SoftCurrencyBar's TopBarCurrency is a SoftCurrency),
        /// else the first by name.
        /// </summary>
        private static Type Concrete(Type type, Type ownerType)
        {
            if (!type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                return type;
            }
            Type best = type;
            int bestShared = -1;
            foreach (Type candidate in type.Assembly.GetTypes())
            {
                if (candidate.IsAbstract || candidate.ContainsGenericParameters || !type.IsAssignableFrom(candidate))
                {
                    continue;
                }
                int shared = 0;
                while (shared < candidate.Name.Length && shared < ownerType.Name.Length && candidate.Name[shared] == ownerType.Name[shared])
                {
                    shared++;
                }
                if (shared > bestShared || (shared == bestShared && string.CompareOrdinal(candidate.Name, best.Name) < 0))
                {
                    best = candidate;
                    bestShared = shared;
                }
            }
            return best;
        }

        /// <summary>A type of the engine or its UI packages, not of the game.</summary>
        internal static bool IsEngineType(Type type)
        {
            return type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace.StartsWith("TMPro"));
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || type == typeof(Object);
        }

        /// <summary>What the engine serializes: public or [SerializeField], neither static, readonly nor [NonSerialized].</summary>
        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object MakeValue(Type type, string fieldName, GameObject owner)
        {
            // A list of art (sprites for tiers, icons) holds one blank piece; other lists are empty.
            Type elementType = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            Object art = elementType != null ? Placeholder(elementType, fieldName) : null;
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(elementType, art != null ? 1 : 0);
                if (art != null)
                {
                    array.SetValue(art, 0);
                }
                return array;
            }
            if (elementType != null)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                if (art != null)
                {
                    list.Add(art);
                }
                return list;
            }
            if (type == typeof(string))
            {
                // The engine serializes a string it was given none for as an empty one.
                return string.Empty;
            }
            if (type == typeof(GameObject))
            {
                GameObject data = NewChild(owner, fieldName);
                data.standsForData = true;
                return data;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return MakeComponent(type, fieldName, owner);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(ScriptableObject))
            {
                return MakeDataAsset(type, fieldName);
            }
            return Placeholder(type, fieldName);
        }

        /// <summary>A data asset (a ScriptableObject the scene points at) with its lists and arrays empty.</summary>
        private static Object MakeDataAsset(Type type, string fieldName)
        {
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = fieldName;
            for (Type t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    if (IsSerialized(field) && field.GetValue(asset) == null && (field.FieldType.IsArray || (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
                    {
                        field.SetValue(asset, MakeValue(field.FieldType, field.Name, null));
                    }
                }
            }
            return asset;
        }

        private static Component MakeComponent(Type type, string fieldName, GameObject owner)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // Every object has its own transform: the child named after the field is the one meant,
                // built as scene data (a CanvasGroup asked of it is there).
                GameObject placed = NewChild(owner, fieldName);
                placed.builtFromData = true;
                return placed.transform;
            }
            if (type == typeof(Animator))
            {
                // An animator sits on the object of the component that drives it: its clips' events
                // reach only the components there. A scene's animator carries its controller (no clips).
                Animator animator = (Animator)(owner.GetComponent(type) ?? owner.AddComponentWithoutMessages(type));
                animator.runtimeAnimatorController = animator.runtimeAnimatorController ?? new RuntimeAnimatorController();
                return animator;
            }
            Transform top = owner.transform;
            while (top.parent != null && !top.gameObject.standsForData)
            {
                top = top.parent;
            }
            Component shared = SharedInScene.Contains(type.FullName) ? Array.Find(top.gameObject.GetComponentsInChildren<Component>(true), c => c.GetType() == type) : null;
            if (shared != null)
            {
                return shared;
            }
            // A prefab's data points only inside the prefab: the path ends at the object standing for it.
            for (Transform t = owner.transform; t != null; t = t.gameObject.standsForData ? null : t.parent)
            {
                // Only the same type: a kind of it on the path (a StageListSubViewInstantiator where a
                // PrefabInstantiator is asked) is another object in the scenes.
                Component onPath = t.gameObject.GetComponent(type);
                if (onPath != null && onPath.GetType() == type)
                {
                    return onPath;
                }
            }
            // A prefab field ("...Prefab") holds an asset outside the scene, so clearing the owner's children keeps it.
            GameObject child = fieldName.EndsWith("Prefab", StringComparison.Ordinal) ? new GameObject(fieldName, true, true) : NewChild(owner, fieldName);
            // The scenes keep their modals hidden until one is shown (a modal hides by deactivating; one
            // that is an IModal is activated by the wrapper that opens it: AnimatedModal, SimpleModal).
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Name == "Modal" || t.GetInterface("IModal") != null)
                {
                    child.SetActiveFlagOnly(false);
                }
            }
            return AddFilled(child, type);
        }

        private static GameObject NewChild(GameObject owner, string fieldName)
        {
            GameObject child = new GameObject(fieldName, true, owner.isAsset);
            child.transform.AttachTo(owner.transform);
            return child;
        }

        /// <summary>A blank asset of an art type (sprite, texture, material, font); null for any other type.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object asset = null;
            if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("UI/Default"));
            }
            else if (type == typeof(Font))
            {
                asset = new Font();
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }
    }
}
