// Stand-in for the game's own assemblies (RoR2, RoR2.ContentManagement): its catalogs, its content
// definitions, its skin types and its languages, holding data in memory. Only the members that the
// plug-in, the example and the tests call are here.
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    /// <summary>Holds callbacks back until a resource is ready.</summary>
    public class ResourceAvailability
    {
        private bool available;
        private Action onAvailable;

        /// <summary>Runs callback at once when the resource is available, else once it becomes available.</summary>
        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
            }
            else
            {
                onAvailable += callback;
            }
        }

        public void MakeAvailable()
        {
            if (available)
            {
                return;
            }
            available = true;
            Action callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        private static Dictionary<string, GameObject> bodyPrefabsByName = new Dictionary<string, GameObject>();

        public static ResourceAvailability availability = new ResourceAvailability();

        /// <summary>How the game fills the catalog: each body prefab is found by its name.</summary>
        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabsByName = newBodyPrefabs.ToDictionary(prefab => prefab.name);
        }

        /// <summary>The body prefab with this name, or null when the catalog has none.</summary>
        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabsByName.TryGetValue(bodyName, out GameObject prefab) ? prefab : null;
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject bodyPrefab;
        public GameObject displayPrefab;
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = Array.Empty<SkinDef>();
    }

    public class SkinDef : ScriptableObject
    {
        public SkinDefParams skinDefParams;
        public string nameToken;
        public GameObject rootObject;
        public Sprite icon;
        public UnlockableDef unlockableDef;
        public SkinDef[] baseSkins;
    }

    public class SkinDefParams : ScriptableObject
    {
        // Unity hands a serialized array back empty, never null; the example reads these three for the default skin.
        public GameObjectActivation[] gameObjectActivations = Array.Empty<GameObjectActivation>();
        public CharacterModel.RendererInfo[] rendererInfos = Array.Empty<CharacterModel.RendererInfo>();
        public MeshReplacement[] meshReplacements = Array.Empty<MeshReplacement>();
        public CharacterModel.LightInfo[] lightReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
            public bool spawnPrefabOnModelObject;
        }

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct MinionSkinReplacement { }

        public struct ProjectileGhostReplacement { }
    }

    public class CharacterModel
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
            public bool hideOnDeath;
        }

        public struct LightInfo { }
    }

    /// <summary>A language: its own strings, and the strings it has loaded, by token.</summary>
    public class Language
    {
        private readonly Dictionary<string, string> ownStrings;
        private readonly Dictionary<string, string> loadedStrings = new Dictionary<string, string>();

        public Language(Dictionary<string, string> ownStrings)
        {
            this.ownStrings = ownStrings;
        }

        /// <summary>Loads the language's own strings, through any hooks added for this method.</summary>
        public void LoadStrings() => HookEndpointManager.Chain<Language>(typeof(Language).GetMethod(nameof(LoadStrings)), LoadOwnStrings)(this);

        public void SetStringByToken(string token, string localizedString) => loadedStrings[token] = localizedString;

        /// <summary>The loaded string for token, or the token itself when it has none.</summary>
        public string GetString(string token) => loadedStrings.TryGetValue(token, out string localizedString) ? localizedString : token;

        private static void LoadOwnStrings(Language self)
        {
            foreach (KeyValuePair<string, string> pair in self.ownStrings)
            {
                self.SetStringByToken(pair.Key, pair.Value);
            }
        }
    }
}

namespace RoR2.ContentManagement
{
    public static class ContentManager
    {
        public static SurvivorDef[] survivorDefs = Array.Empty<SurvivorDef>();
        public static UnlockableDef[] unlockableDefs = Array.Empty<UnlockableDef>();
    }
}
