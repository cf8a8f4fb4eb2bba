/*
 * Adds nine extra character skins to the game, as a BepInEx plugin, from an asset bundle embedded
 * in this assembly. On Start it loads the bundle, registers a detour on Language.LoadStrings that
 * adds the skins' display names, queues BodyCatalogInit for when the body catalog is ready, and
 * puts the game's HGStandard shader on the bundle's materials. BodyCatalogInit calls one Add
 * method per skin. Each Add method finds the body prefab by name, builds a SkinDef with its paired
 * Create method and appends it to the model's ModelSkinController, then builds a second SkinDef
 * for the survivor's lobby display prefab. Create methods find renderers by name under the given
 * root and fill the SkinDefParams arrays, running each step through Helpers.TryCatchThrow under a
 * label that the Add method's handlers can log. Every Create method reads the static assetBundle,
 * so the bundle has to be loaded before the catalog callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using MonoMod.RuntimeDetour;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
namespace TheOccultists;

/// <summary>
/// BepInEx reads this attribute to identify the plugin by GUID, display name and version when it
/// loads the assembly. The GUID is what the loader uses to tell plugins apart, so changing it makes
/// this count as a different plugin.
/// </summary>
[BepInPlugin("com.ZennoVik.TheOccultists", "The Occultists", "1.0.7")]
public class TheOccultistsPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Set first thing in Start and never cleared. The static methods in this class have no
    /// instance of their own and reach the plugin's logger through this property.
    /// </summary>
    internal static TheOccultistsPlugin Instance { get; private set; }
    /// <summary>
    /// The null-conditional operator yields null while Instance is unset. A log call made before
    /// Start assigns it would therefore throw NullReferenceException at the caller rather than
    /// inside this property.
    /// </summary>
    internal static BepInEx.Logging.ManualLogSource InstanceLogger => TheOccultistsPlugin.Instance?.Logger;


    /// <summary>
    /// Loaded once in Start from the embedded resource, then read by ReplaceShaders and by every
    /// Create method for icons, materials and meshes. While it is still null, any LoadAsset call
    /// through it throws.
    /// </summary>
    private static AssetBundle assetBundle = null;
    /// <summary>
    /// Receives each bundle material whose shader LoadMaterialsWithReplacedShader swapped, in the
    /// order the paths were given. Because the list is static, it holds a reference to each of
    /// these materials for the life of the process.
    /// </summary>
    private static readonly List<Material> materialsWithRoRShader = new List<Material>();

    /// <summary>
    /// Unity calls Start once, after the component is enabled. The order of steps matters: Instance
    /// comes first so logging works, and the bundle next because every later step loads from it.
    /// Then come the deferred catalog callback and the language detour, and last the shader swap,
    /// which runs synchronously before Start returns.
    /// </summary>
    private void Start()
    {
        // Assigned before anything else so that InstanceLogger resolves in every step below and in
        // the callbacks registered further down.
        Instance = this;


        // The resource name is the assembly's default namespace joined by a dot to the embedded
        // file's name. GetManifestResourceStream returns null when no resource has that exact
        // name.
        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TheOccultists.zennoviktheoccultists"))//My AssetBundle
        {
            // Synchronous load. The bundle object is stored in the static field and used by
            // everything that follows in this class.
            assetBundle = AssetBundle.LoadFromStream(stream);
        }
        // BodyCatalog.FindBodyPrefab in the Add methods can only look bodies up once the catalog
        // is built. For that reason BodyCatalogInit is handed to CallWhenAvailable instead of
        // being called here directly.
        BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
        // Installs LanguageLoadStrings as a MonoMod detour on Language.LoadStrings, which is found
        // by reflection through its name. The delegate type must match the hook's shape: first the
        // original method as Action<Language>, then the Language instance. That is why the handler
        // below takes exactly those two parameters in that order.
        HookEndpointManager.Add(typeof(Language).GetMethod(nameof(Language.LoadStrings)), new System.Action<System.Action<Language>, Language>(LanguageLoadStrings));//Necessary for token strings
        // Runs before Start returns, so from here on the bundle materials listed in ReplaceShaders
        // carry the game's shader.
        ReplaceShaders();
	}
    /// <summary>
    /// Lists every bundle material that needs the game's HGStandard shader. The fourteen paths
    /// cover each material the Create methods load. A new skin material has to be added here as
    /// well, or it is used with whatever shader it already has in the bundle.
    /// </summary>
    private static void ReplaceShaders()
    {
        // The first argument is an Addressables key for the game's shader. The remaining arguments
        // are bundle asset paths written with forward slashes, the same strings the Create methods
        // later pass to LoadAsset<Material>.
        LoadMaterialsWithReplacedShader("RoR2/Base/Shaders/HGStandard.shader",
            "Assets/Resources/mirageseekermat.mat",
            "Assets/Resources/drifterbanditmat.mat",
            "Assets/Resources/WeaponPlaceholder.mat",
            "Assets/Resources/pocketacridmat.mat",
            "Assets/Resources/commandohazemat.mat",
            "Assets/Resources/abramscaptaingunarmmat.mat",
            "Assets/Resources/abramscaptainbodymat.mat",
            "Assets/Resources/artigeistmat.mat",
            "Assets/Resources/oathkeepermat.mat",
            "Assets/Resources/arsonistinfernusmat.mat",
            "Assets/Resources/arsonistinfernusfiremat.mat",
            "Assets/Resources/rgvindictamat.mat",
            "Assets/Resources/rgghostmat.mat",
            "Assets/Resources/victofriendmat.mat");
    }

    /// <summary>
    /// Loads the shader once, then for each path loads the material from the bundle, sets its
    /// shader and records it. Unity hands back the already loaded object when the same asset is
    /// requested from a bundle again. That is how the materials the Create methods load later
    /// already use the swapped shader.
    /// </summary>
    private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths)
    {
        // WaitForCompletion blocks until the Addressables load finishes. One Shader instance is
        // therefore ready before the loop and is shared by every material in it.
        var newShader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();
        foreach (var materialPath in materialPaths)
        {
            // LoadAsset returns null for a path the bundle doesn't contain. The assignment on the
            // next line would then throw, ending the loop and leaving the materials after it with
            // their bundle shaders.
            var mat = assetBundle.LoadAsset<Material>(materialPath);
            mat.shader = newShader;
            // Only materials that actually got the new shader reach the list, because a throw on
            // the line above skips this add.
            materialsWithRoRShader.Add(mat);
        }
    }

    /// <summary>
    /// Detour body for Language.LoadStrings: orig is the game's own method and self is the Language
    /// being loaded. orig runs first so the game fills in its strings. The SetStringByToken calls
    /// that follow then write the skin names onto that same Language, overriding anything the
    /// original load put under the same keys.
    /// </summary>
    private static void LanguageLoadStrings(System.Action<Language> orig, Language self)
    {
        // Skipping this call would keep the original method from running at all, so the language
        // would load none of the game's own strings.
        orig(self);

        // Each key equals the nameToken that one Create method assigns, which is how the skin
        // selection shows these names. Changing a key in only one of the two places leaves that
        // skin without this name. Emissary, for example, is also the cachedName the seeker skin
        // uses to look up its unlockable.
        self.SetStringByToken("ZENNOVIK_SKIN_MIRAGESEEKERDEF_NAME", "Emissary");
        self.SetStringByToken("ZENNOVIK_SKIN_DRIFTERBANDITDEF_NAME", "Eternal Night");
        self.SetStringByToken("ZENNOVIK_SKIN_POCKETACRIDDEF_NAME", "Affliction");
        self.SetStringByToken("ZENNOVIK_SKIN_HAZECOMMANDODEF_NAME", "Sandman");
        self.SetStringByToken("ZENNOVIK_SKIN_ABRAMSCAPTAINDEF_NAME", "Detective");
        self.SetStringByToken("ZENNOVIK_SKIN_ARTIGEISTDEF_NAME", "Oathkeeper");
        self.SetStringByToken("ZENNOVIK_SKIN_INFERNUSARSIDEF_NAME", "Afterburn");
        // Vindicated is the only one of the nine names whose skin sets no unlockable. The other
        // eight Create methods each search for an unlockable whose cachedName is exactly the name
        // given here.
        self.SetStringByToken("ZENNOVIK_SKIN_VINDICTARGDEF_NAME", "Vindicated");
        self.SetStringByToken("ZENNOVIK_SKIN_VICTORFIENDDEF_NAME", "Reanimation");
    }
    /// <summary>
    /// Runs once the body catalog is available and calls the nine Add methods in turn. Each Add
    /// method wraps its model and lobby steps in try blocks that log and swallow exceptions. A
    /// missing body or renderer for one skin therefore does not keep the later skins from being
    /// added.
    /// </summary>
    private static void BodyCatalogInit()
    {
        AddSeekerBodyMirageSeekerDefSkin();
        AddBandit2BodyDrifterBanditDefSkin();
        AddCrocoBodyPocketAcridDefSkin();
        AddCommandoBodyHazeCommandoDefSkin();
        AddCaptainBodyAbramsCaptainDefSkin();
        AddMageBodyArtiGeistDefSkin();
        AddArsonistBodyInfernusArsiDefSkin();
        // The Railgunner skin is the only one whose activations also reach objects by transform
        // path instead of renderer name. Its model hierarchy has to match the listed bone paths as
        // well as the renderer names.
        AddRailgunnerBodyVindictaRGDefSkin();
        AddVoidSurvivorBodyVictorFiendDefSkin();
    }
    
    

    #region //MirageSeeker
    /// <summary>
    /// Builds one SkinDef for the hierarchy rooted at mdl. Each Add method calls this twice, once
    /// with the body model and once with the lobby display object, so each call yields a separate
    /// SkinDef with its own SkinDefParams. Every lookup searches only under mdl. Both objects
    /// therefore need a renderer named meshSeekerBody, the one renderer this skin activates,
    /// re-materials and gives a new mesh.
    /// </summary>
    private static SkinDef CreateSeekerBodyMirageSeekerDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        // Passing true includes renderers on inactive objects, so parts that start disabled can
        // still be found by name.
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        // The SkinDefParams object holds the replacement arrays. Linking it to the skin before the
        // steps below means each step writes straight into the params the skin will use.
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        // name is the asset name of the SkinDef; the nameToken below is the key the language
        // detour resolves to the displayed name.
        skin.name = "MirageSeekerDef";
        skin.nameToken = "ZENNOVIK_SKIN_MIRAGESEEKERDEF_NAME";
        // The skin is applied to this hierarchy, the same one the renderers were gathered from
        // above.
        skin.rootObject = mdl;

                
        // Each step runs inside Helpers.TryCatchThrow under a label. The Add method's
        // FieldException handler prints an exception's Message after "Field causing issue", so
        // keeping these labels distinct lets the log show which step failed.
        Helpers.TryCatchThrow("Icon", () =>
        {
            // Icon and mesh paths use backslash separators, while material paths use forward
            // slashes. Each path is passed to LoadAsset exactly as written. A path the bundle
            // lacks yields null, which here means a skin with no icon.
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\MirageSeekerDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            // FirstOrDefault returns the first registered unlockable whose cachedName is exactly
            // "Emissary". When none matches it returns null, which leaves the skin with no
            // unlockable, the same state the Vindicta skin sets directly.
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                return def.cachedName == "Emissary";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            // Array.Empty returns a shared zero-length array, so no base skins are applied with
            // this one and nothing is allocated.
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // One activation, element 0: meshSeekerBody is turned on without spawning a prefab.
            // The lookup result goes through Helpers.ThrowIfNull with index 0 and a message, and
            // .gameObject is read from what it returns.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"meshSeekerBody\"", renderers.FirstOrDefault(r =>
                {
                    // String == is ordinal and case-sensitive, and FirstOrDefault takes the first
                    // match in hierarchy order. If two renderers share this name, only the first
                    // one found is used.
                    return r.name == "meshSeekerBody";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // One RendererInfo: meshSeekerBody gets the bundle material whose shader
            // ReplaceShaders swapped. It casts shadows, accepts overlays and is not hidden on
            // death.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/mirageseekermat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"meshSeekerBody\"", renderers.FirstOrDefault(r =>
                {
                    // Each array repeats its own search over renderers, so the same renderer is
                    // looked up once per step, each time by a linear scan of the array.
                    return r.name == "meshSeekerBody";
                })),//objects to change materials
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // A single mesh swap on meshSeekerBody with seekerbodymirage.mesh. Element indices
            // restart at 0 in every array, so an index in the log only identifies an element
            // together with the field label.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                // A mesh path missing from the bundle makes LoadAsset return null without
                // throwing, so this entry would then carry no mesh.
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\seekerbodymirage.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"meshSeekerBody\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "meshSeekerBody";
                }))//objects to replace
            } };
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            // Empty arrays for lights, minion skins and projectile ghosts mean this skin changes
            // none of them. These three steps are the same in all nine Create methods.
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        // Nothing here registers the skin anywhere; the Add method appends the returned object to
        // a ModelSkinController.
        return skin;
    }

    /// <summary>
    /// Adds the skin in two passes: first to the body prefab's model, then to the lobby display
    /// prefab of the SurvivorDef that uses this body. An exception in the first pass is caught and
    /// logged, and the lobby pass still runs. A return from the first pass's component checks,
    /// however, leaves the whole method, so the lobby pass is skipped in that case.
    /// </summary>
    private static void AddSeekerBodyMirageSeekerDefSkin()
    {
        // bodyName is the catalog key passed to FindBodyPrefab; skinName only appears in log
        // messages.
        string bodyName = "SeekerBody";
        string skinName = "MirageSeekerDef";

        // Returns null for a name that isn't registered. This call and the warning below sit
        // outside both try blocks.
        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        // Unity's bool conversion on a UnityEngine.Object is false for null or destroyed objects.
        // A missing body ends the method before either pass runs.
        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            // The ModelLocator's modelTransform gives the model object that both the skin root and
            // the renderer search use in this pass.
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                return;
            }

            // If modelTransform is null, reading .gameObject throws. The general catch below logs
            // that, and the lobby pass still runs.
            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            // The conditional keeps GetComponent off a missing model. Both a missing model object
            // and a model without a controller lead to the warning below.
            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The body model is both the root and the search space for renderer lookups in this
            // pass.
            SkinDef newSkin = CreateSeekerBodyMirageSeekerDefSkin(mdl, skinController);

            // Array.Resize allocates a new array one longer, copies the existing skins and stores
            // it back in the field through ref. The new SkinDef goes in the last slot, so earlier
            // skins keep their indices. Example: a controller with 3 skins ends with 4, and the
            // new one sits at index 3. A null skins array throws on .Length and is logged by the
            // general catch.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            // The FieldException handler is declared before catch (Exception) so it is chosen for
            // that type. When its inner exception is an ElementException, the element's Index is
            // logged beside the field label. The Create methods give Helpers.ThrowIfNull each
            // element's position in its array as the first argument.
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                // The inner exception is logged as an error last, including its message and stack
                // trace, after the warnings that name the skin, body, field and element.
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                // Without an ElementException only the field label is logged. The inner exception,
                // of whatever type, still goes to the error log.
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            // Any other exception, such as a null model transform or a null skins array, is logged
            // here with its full text, and execution continues to the lobby pass.
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        // Second pass: the lobby shows the SurvivorDef's display prefab, which has its own
        // ModelSkinController. A separate SkinDef is therefore built against that object and
        // appended there.
        try
        {
            // Matches by reference against the body prefab found above, and the first SurvivorDef
            // using it wins. A body with no SurvivorDef gets only the model skin from the first
            // pass.
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            // GetComponentInChildren checks displayPrefab's own object first and then its
            // children. A null displayPrefab throws here and is logged by the catch below.
            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The controller's own GameObject becomes the root, so renderer names are searched
            // under it rather than under displayPrefab's top object. A renderer outside the
            // controller's subtree would not be found.
            SkinDef newSkin = CreateSeekerBodyMirageSeekerDefSkin(skinController.gameObject, skinController);

            // Same append as in the body pass. The two passes build separate SkinDef objects, one
            // in each controller's array.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            // Same handling as in the body pass, with "lobby skin" in every message so the log
            // shows which pass failed.
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            // Last handler. After it the method ends, and BodyCatalogInit goes on to the next
            // skin.
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //DrifterBandit
    /// <summary>
    /// Builds the Bandit2Body skin: seven activations, six renderer infos and six mesh
    /// replacements, all found by renderer name under mdl. Both the body model and the lobby
    /// display object need each of the seven names. Otherwise the step that reaches the missing
    /// name fails with that element's index.
    /// </summary>
    private static SkinDef CreateBandit2BodyDrifterBanditDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "DrifterBanditDef";
        skin.nameToken = "ZENNOVIK_SKIN_DRIFTERBANDITDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            // The icon path follows the same folder layout as the other eight skins, differing
            // only in the file name.
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\DrifterBanditDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // cachedName must match exactly, space and case included. "Eternal Night" finds
                // nothing against an unlockable registered as "EternalNight", and the skin then
                // has no unlockable.
                return def.cachedName == "Eternal Night";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Activation indices: 0, BladeMesh, is turned off; 1 to 6 (pistol, hat, shotgun, coat,
            // body and arms) are turned on. A missing Bandit2HatMesh is reported with index 2
            // under the activations label.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
                new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"BladeMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BladeMesh";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"BanditPistolMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BanditPistolMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Bandit2HatMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2HatMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(3, "There is no renderer with the name \"BanditShotgunMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BanditShotgunMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(4, "There is no renderer with the name \"Bandit2CoatMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2CoatMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(5, "There is no renderer with the name \"Bandit2BodyMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2BodyMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(6, "There is no renderer with the name \"Bandit2ArmsMesh\"", renderers.FirstOrDefault(r =>
                {
                    // The arms are the last activation here but the first renderer info below, so
                    // the same renderer carries index 6 in one step and 0 in the next.
                    return r.name == "Bandit2ArmsMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // Pairs a material and shadow mode with each renderer: arms and body cast shadows,
            // while coat, hat, shotgun and pistol don't. The two weapons take
            // WeaponPlaceholder.mat and the other four take drifterbanditmat.mat, all loaded from
            // paths ReplaceShaders already handled.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/drifterbanditmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Bandit2ArmsMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2ArmsMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/drifterbanditmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Bandit2BodyMesh\"", renderers.FirstOrDefault(r=>
                {
                    return r.name == "Bandit2BodyMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/drifterbanditmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Bandit2CoatMesh\"", renderers.FirstOrDefault(r =>
                {
                    // The coat uses the same material as body and arms but with shadows off,
                    // unlike the two entries before it.
                    return r.name == "Bandit2CoatMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/WeaponPlaceholder.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"BanditShotgunMesh\"", renderers.FirstOrDefault(r =>
                {
                    // The shotgun and pistol share the placeholder material that the Commando and
                    // Railgunner skins also use for their guns.
                    return r.name == "BanditShotgunMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/drifterbanditmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"Bandit2HatMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2HatMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/WeaponPlaceholder.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"BanditPistolMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BanditPistolMesh";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // Six mesh swaps in the same renderer order as the renderer infos, indices 0 to 5. The
            // shotgun renderer gets drifterplaceholdershotgun.mesh and the pistol gets
            // drifterpistol.mesh.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\drifterarms.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Bandit2ArmsMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2ArmsMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\drifterbody.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Bandit2BodyMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2BodyMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\driftercoat.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"Bandit2CoatMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2CoatMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\drifterplaceholdershotgun.mesh"),
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"BanditShotgunMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BanditShotgunMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\drifterhat.mesh"),
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"Bandit2HatMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Bandit2HatMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\drifterpistol.mesh"),
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"BanditPistolMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "BanditPistolMesh";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            // No lights, minion skins or projectile ghosts are replaced for this skin.
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Same two-pass flow as the seeker skin, for Bandit2Body: model skin first, lobby skin second,
    /// each in its own try block.
    /// </summary>
    private static void AddBandit2BodyDrifterBanditDefSkin()
    {
        string bodyName = "Bandit2Body";
        string skinName = "DrifterBanditDef";

        // null here means no Bandit2Body is registered. The method then logs once and returns
        // without trying the lobby.
        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Returning inside the try leaves the whole method, so this also skips the lobby
                // pass below.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model; the renderer names listed in the Create method must
            // all be found under it.
            SkinDef newSkin = CreateBandit2BodyDrifterBanditDefSkin(mdl, skinController);

            // Appends after the controller's existing skins, so the new skin's index equals the
            // old array length.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            // A reference comparison against the prefab found above picks this survivor's lobby
            // entry.
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Same Create method with a different root: every renderer name is searched again
            // under the display controller.
            SkinDef newSkin = CreateBandit2BodyDrifterBanditDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            // When the inner exception carries them, the element index and message come from the
            // failing element; otherwise only the field label is logged.
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            // Errors in the lobby pass only affect the lobby skin; the body skin appended earlier
            // stays in place.
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //PocketAcrid
    /// <summary>
    /// Builds the CrocoBody skin: Goo and CrocoSpineMesh are turned off, CrocoMesh is turned on,
    /// and CrocoMesh gets a bundle material and pocrid.mesh. All three names must exist under mdl,
    /// including the two that are only being turned off, because every lookup goes through
    /// Helpers.ThrowIfNull.
    /// </summary>
    private static SkinDef CreateCrocoBodyPocketAcridDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "PocketAcridDef";
        skin.nameToken = "ZENNOVIK_SKIN_POCKETACRIDDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\PocketAcridDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // Looked up by the display name "Affliction"; the result is null when no
                // unlockable has that cachedName.
                return def.cachedName == "Affliction";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Three activations, indices 0 to 2: Goo and CrocoSpineMesh off, CrocoMesh on.
            // CrocoMesh is also the one renderer given a material and mesh below.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Goo\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Goo";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"CrocoSpineMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CrocoSpineMesh";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"CrocoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CrocoMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // One renderer info, casting shadows, with pocketacridmat.mat on CrocoMesh.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/pocketacridmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CrocoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CrocoMesh";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // One mesh swap at index 0, so an element index logged for this step can only be 0.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\pocrid.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CrocoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CrocoMesh";
                }))
            } };
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for CrocoBody. The lobby pass reuses the bodyPrefab found here to pick the
    /// matching SurvivorDef.
    /// </summary>
    private static void AddCrocoBodyPocketAcridDefSkin()
    {
        string bodyName = "CrocoBody";
        string skinName = "PocketAcridDef";

        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Leaves the method, skipping the lobby pass as well.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model found through ModelLocator.
            SkinDef newSkin = CreateCrocoBodyPocketAcridDefSkin(mdl, skinController);

            // Example: a controller holding 5 skins grows to 6, with this one at index 5.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            // FirstOrDefault over survivorDefs yields null if no survivor uses CrocoBody, and the
            // check below turns that into a warning.
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The display controller's object is the root for this second build.
            SkinDef newSkin = CreateCrocoBodyPocketAcridDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            // Logged with "lobby skin" wording so it isn't mistaken for a failure of the model
            // pass.
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //HazeCommando
    /// <summary>
    /// Builds the CommandoBody skin: CommandoMesh and the two gun renderers GunMesh.001 and GunMesh
    /// are turned on, and each gets a material and a mesh. The body uses commandohazemat.mat, both
    /// guns use WeaponPlaceholder.mat, and none of the three casts shadows. The three arrays list
    /// the renderers in the same order, so an index means the same renderer in every step.
    /// </summary>
    private static SkinDef CreateCommandoBodyHazeCommandoDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "HazeCommandoDef";
        skin.nameToken = "ZENNOVIK_SKIN_HAZECOMMANDODEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\HazeCommandoDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // Found only if an unlockable's cachedName is exactly "Sandman".
                return def.cachedName == "Sandman";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CommandoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CommandoMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"GunMesh.001\"", renderers.FirstOrDefault(r =>
                {
                    // GunMesh.001 and GunMesh are compared as whole strings. The GunMesh lookup
                    // therefore never matches GunMesh.001, and the two guns stay distinct.
                    return r.name == "GunMesh.001";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"GunMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "GunMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // All three renderer infos set ShadowCastingMode.Off.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/commandohazemat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CommandoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CommandoMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/WeaponPlaceholder.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"GunMesh.001\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "GunMesh.001";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/WeaponPlaceholder.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"GunMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "GunMesh";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // The mesh files for the guns are named after the renderers they replace,
            // GunMesh.001.mesh and GunMesh.mesh; the body gets haze.mesh.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\haze.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CommandoMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CommandoMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\GunMesh.001.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"GunMesh.001\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "GunMesh.001";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\GunMesh.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"GunMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "GunMesh";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for CommandoBody, identical in shape to the other Add methods.
    /// </summary>
    private static void AddCommandoBodyHazeCommandoDefSkin()
    {
        string bodyName = "CommandoBody";
        string skinName = "HazeCommandoDef";

        // Looks the body up by its catalog name; the check below stops here if it is absent.
        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Returning here ends the method before the lobby pass.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The body model is both root and search space for this build.
            SkinDef newSkin = CreateCommandoBodyHazeCommandoDefSkin(mdl, skinController);

            // Growing by one keeps the existing skins at their indices.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            // The SurvivorDef whose bodyPrefab is this exact prefab object supplies the lobby
            // display.
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Rebuilds the skin from scratch under the display controller, so lookups run against
            // that hierarchy's renderer names.
            SkinDef newSkin = CreateCommandoBodyHazeCommandoDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            // An exception in the lobby pass leaves the body skin from the first pass in place.
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //AbramsCaptain
    /// <summary>
    /// Builds the CaptainBody skin on two renderers, Captain and CaptainGunArm, each with its own
    /// material: the gun arm takes abramscaptaingunarmmat.mat and the body takes
    /// abramscaptainbodymat.mat. Renderer infos list the gun arm first, while activations and mesh
    /// replacements list Captain first. Index 0 therefore names a different renderer depending on
    /// which step failed.
    /// </summary>
    private static SkinDef CreateCaptainBodyAbramsCaptainDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "AbramsCaptainDef";
        skin.nameToken = "ZENNOVIK_SKIN_ABRAMSCAPTAINDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\AbramsCaptainDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // Uses the name "Detective", which is also the display string the language detour
                // assigns to this skin's token.
                return def.cachedName == "Detective";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Both renderers are turned on; nothing is turned off for this skin.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Captain\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Captain";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"CaptainGunArm\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CaptainGunArm";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                // Element 0 of the renderer infos is the gun arm; both entries cast shadows.
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/abramscaptaingunarmmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"CaptainGunArm\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CaptainGunArm";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/abramscaptainbodymat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Captain\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Captain";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // Captain receives abramsbody.mesh and CaptainGunArm receives abramsgunarm.mesh.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\abramsbody.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Captain\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Captain";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\abramsgunarm.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"CaptainGunArm\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "CaptainGunArm";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for CaptainBody: model skin, then lobby skin.
    /// </summary>
    private static void AddCaptainBodyAbramsCaptainDefSkin()
    {
        string bodyName = "CaptainBody";
        string skinName = "AbramsCaptainDef";

        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // An early return here also skips the lobby pass.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            SkinDef newSkin = CreateCaptainBodyAbramsCaptainDefSkin(mdl, skinController);

            // Appends the model skin at the end of the controller's array.
            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The lobby build searches for Captain and CaptainGunArm under the display
            // controller's object.
            SkinDef newSkin = CreateCaptainBodyAbramsCaptainDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //ArtiGeist
    /// <summary>
    /// Builds the MageBody skin: turns off Fire, FireRing, JetsR and JetsL, turns on MageMesh and
    /// MageCapeMesh, and gives those two their own materials and meshes. Each of the six names must
    /// be present under mdl. A display object without JetsL, for example, fails the activations
    /// step at index 3.
    /// </summary>
    private static SkinDef CreateMageBodyArtiGeistDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "ArtiGeistDef";
        skin.nameToken = "ZENNOVIK_SKIN_ARTIGEISTDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\ArtiGeistDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // "Oathkeeper" is the cachedName searched for here, and it is also the base name
                // of the cape material oathkeepermat.mat used below.
                return def.cachedName == "Oathkeeper";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Four of the six activations turn objects off (indices 0 to 3) and two turn them on
            // (4 and 5).
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Fire\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Fire";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"FireRing\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "FireRing";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"JetsR\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "JetsR";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(3, "There is no renderer with the name \"JetsL\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "JetsL";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(4, "There is no renderer with the name \"MageMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(5, "There is no renderer with the name \"MageCapeMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageCapeMesh";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // The body gets artigeistmat.mat and the cape oathkeepermat.mat, both without shadows.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/artigeistmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MageMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/oathkeepermat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.Off,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MageCapeMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageCapeMesh";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // MageMesh receives body.mesh and MageCapeMesh receives oathkeeper.mesh. Indices 0 and
            // 1 follow the same renderer order as the renderer infos.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\body.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"MageMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\oathkeeper.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"MageCapeMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "MageCapeMesh";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for MageBody.
    /// </summary>
    private static void AddMageBodyArtiGeistDefSkin()
    {
        string bodyName = "MageBody";
        string skinName = "ArtiGeistDef";

        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Leaves the method, so the lobby skin is not attempted either.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model; all six renderer names must be found under it.
            SkinDef newSkin = CreateMageBodyArtiGeistDefSkin(mdl, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Second build under the lobby display controller, which needs the same six names.
            SkinDef newSkin = CreateMageBodyArtiGeistDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            // An exception in the lobby pass ends the method after logging.
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //InfernusArsi
    /// <summary>
    /// Builds the ArsonistBody skin: ArsonistWeapon is turned off, four parts are turned on, and
    /// six renderers get materials and meshes. ArsonistChestplate and ArsonistHead are not in the
    /// activation list but still have to exist, since both the renderer infos and the mesh
    /// replacements look them up. Boots and chestplate take arsonistinfernusfiremat.mat and the
    /// rest take arsonistinfernusmat.mat; all six cast shadows.
    /// </summary>
    private static SkinDef CreateArsonistBodyInfernusArsiDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "InfernusArsiDef";
        skin.nameToken = "ZENNOVIK_SKIN_INFERNUSARSIDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\InfernusArsiDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // Looked up by "Afterburn"; null if no unlockable has that exact cachedName.
                return def.cachedName == "Afterburn";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"ArsonistWeapon\"", renderers.FirstOrDefault(r =>
                {
                    // ArsonistWeapon is the only object turned off; canister, boots, armor and
                    // body are turned on.
                    return r.name == "ArsonistWeapon";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"ArsonistCanister\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistCanister";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"ArsonistBoots\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistBoots";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(3, "There is no renderer with the name \"ArsonistArmor\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistArmor";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(4, "There is no renderer with the name \"Arsonist\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Arsonist";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // Six renderer infos in the order armor, body, canister, boots, chestplate, head,
            // indices 0 to 5.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"ArsonistArmor\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistArmor";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Arsonist\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Arsonist";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"ArsonistCanister\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistCanister";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusfiremat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"ArsonistBoots\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistBoots";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusfiremat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"ArsonistChestplate\"", renderers.FirstOrDefault(r =>
                {
                    // The chestplate is first looked up in this step; a model without it fails
                    // here at index 4.
                    return r.name == "ArsonistChestplate";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/arsonistinfernusmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"ArsonistHead\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistHead";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // The mesh replacement order differs from the renderer infos: Arsonist is index 0 here
            // but 1 there, and ArsonistArmor is 1 here but 0 there.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\infernusbody.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"Arsonist\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Arsonist";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\infernusarms.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"ArsonistArmor\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistArmor";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\infernusfirearms.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"ArsonistBoots\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistBoots";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\infernusbottles.mesh"),
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"ArsonistCanister\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistCanister";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\infernushead.mesh"),
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"ArsonistHead\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "ArsonistHead";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\Sphere.mesh"),
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"ArsonistChestplate\"", renderers.FirstOrDefault(r =>
                {
                    // The chestplate renderer receives Sphere.mesh from the bundle.
                    return r.name == "ArsonistChestplate";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for ArsonistBody.
    /// </summary>
    private static void AddArsonistBodyInfernusArsiDefSkin()
    {
        string bodyName = "ArsonistBody";
        string skinName = "InfernusArsiDef";

        // Returns null when no body with this name is registered, and the check below then logs
        // and stops.
        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model; six renderer names in total must be found under it.
            SkinDef newSkin = CreateArsonistBodyInfernusArsiDefSkin(mdl, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The lobby build runs the same lookups under the display controller.
            SkinDef newSkin = CreateArsonistBodyInfernusArsiDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //VindictaRG
    /// <summary>
    /// Builds the RailgunnerBody skin, the largest here: sixteen activations that each switch an
    /// object off, fourteen renderer infos and nineteen mesh replacements. Only three renderers
    /// (mdlRailgunProto, mdlRailGunnerBase and mdlRailgunBackpackMesh) get bundle materials and
    /// meshes; the remaining entries pass null for material or mesh. The unlockable is set to null
    /// directly rather than searched for.
    /// </summary>
    private static SkinDef CreateRailgunnerBodyVindictaRGDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "VindictaRGDef";
        skin.nameToken = "ZENNOVIK_SKIN_VINDICTARGDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\VindictaRGDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            // No lookup here: the skin has no unlockableDef, unlike the other eight, which each
            // search by cachedName.
            skin.unlockableDef = null;
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Indices 0 to 10 find renderers by name, and indices 11 to 15 use Transform.Find with
            // a slash-separated path from mdl's transform. Names with commas and spaces, such as
            // "Monitor, Charging", have to match character for character.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"SMGLaser\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SMGLaser";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"Monitor, Charging\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charging";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"SequentialFlashes, Burst\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Burst";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(3, "There is no renderer with the name \"SequentialFlashes, Loop\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Loop";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(4, "There is no renderer with the name \"Sparks, Out\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Sparks, Out";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(5, "There is no renderer with the name \"Monitor, Charged\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charged";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(6, "There is no renderer with the name \"Sparks\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Sparks";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(7, "There is no renderer with the name \"Steam, Local\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Steam, Local";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(8, "There is no renderer with the name \"Steam, World\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Steam, World";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(9, "There is no renderer with the name \"SequentialFlashes, Burst\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Burst";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(10, "There is no renderer with the name \"Monitor, Reboot\"", renderers.FirstOrDefault(r =>
                {
                    // The remaining five activations address objects by transform path from mdl
                    // rather than by renderer name. Each path walks down from RailGunnerArmature,
                    // and Find returns null if any segment is missing. In the lobby pass the
                    // display controller's object must therefore hold the same armature layout.
                    return r.name == "Monitor, Reboot";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(11, "There is no renderer at path \"RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/BottomRailSlider/BottomRail/StatusLED, Rail\"", mdl.transform.Find("RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/BottomRailSlider/BottomRail/StatusLED, Rail")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(12, "There is no renderer at path \"RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/TopRailSlider/TopRail/StatusLED, Rail\"", mdl.transform.Find("RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/TopRailSlider/TopRail/StatusLED, Rail")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(13, "There is no renderer at path \"RailGunnerArmature/ROOT/base/stomach/backpack/StatusLED, Backpack\"", mdl.transform.Find("RailGunnerArmature/ROOT/base/stomach/backpack/StatusLED, Backpack")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(14, "There is no renderer at path \"RailGunnerArmature/ROOT/base/stomach/backpack/PowerLED, Barrel\"", mdl.transform.Find("RailGunnerArmature/ROOT/base/stomach/backpack/PowerLED, Barrel")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(15, "There is no renderer at path \"RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunScope/PowerLED, Barrel\"", mdl.transform.Find("RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunScope/PowerLED, Barrel")).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // Renderer infos 0 to 2 carry bundle materials: the gun gets WeaponPlaceholder.mat,
            // the body rgvindictamat.mat and the backpack rgghostmat.mat. Entries 3 to 13 register
            // renderers with defaultMaterial null, and each of those names must still be found or
            // the step fails at its index.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/WeaponPlaceholder.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"mdlRailgunProto\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailgunProto";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/rgvindictamat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"mdlRailGunnerBase\"", renderers.FirstOrDefault(r =>
                {
                    // mdlRailGunnerBase is index 1 here and also index 1 in the mesh replacements,
                    // where it receives vindictabody.mesh.
                    return r.name == "mdlRailGunnerBase";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/rgghostmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"mdlRailgunBackpackMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailgunBackpackMesh";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"mdlRailGunnerMetal\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailGunnerMetal";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"mdlRailGunBackpackScreen\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailGunBackpackScreen";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"StatusLED, Rail\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "StatusLED, Rail";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(6, "There is no renderer with the name \"PowerLED, Barrel\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "PowerLED, Barrel";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(7, "There is no renderer with the name \"SMGLaser\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SMGLaser";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(8, "There is no renderer with the name \"StatusLED, Backpack\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "StatusLED, Backpack";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(9, "There is no renderer with the name \"Monitor, Charging\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charging";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(10, "There is no renderer with the name \"SequentialFlashes, Burst\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Burst";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(11, "There is no renderer with the name \"SequentialFlashes, Loop\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Loop";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(12, "There is no renderer with the name \"Monitor, Reboot\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Reboot";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = null,
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(13, "There is no renderer with the name \"Monitor, Reboot\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Reboot";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // Mesh replacements 0 to 2 swap in the vindictagun, vindictabody and vindictaghost
            // meshes, and entries 3 to 18 pair a renderer with a null mesh. Example: a model
            // lacking "Steam, World" fails this step at index 18, even though that entry carries
            // no mesh.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\vindictagun.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"mdlRailgunProto\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailgunProto";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\vindictabody.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"mdlRailGunnerBase\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailGunnerBase";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\vindictaghost.mesh"),
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"mdlRailgunBackpackMesh\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailgunBackpackMesh";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(3, "There is no renderer with the name \"mdlRailGunBackpackScreen\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailGunBackpackScreen";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(4, "There is no renderer with the name \"mdlRailGunnerMetal\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlRailGunnerMetal";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(5, "There is no renderer with the name \"Monitor, Charging\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charging";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(6, "There is no renderer with the name \"Monitor, Charging\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charging";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(7, "There is no renderer with the name \"Monitor, Charged\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Charged";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(8, "There is no renderer with the name \"Monitor, Reboot\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Monitor, Reboot";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(9, "There is no renderer with the name \"SMGLaser\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SMGLaser";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(10, "There is no renderer with the name \"PowerLED, Barrel\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "PowerLED, Barrel";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(11, "There is no renderer with the name \"StatusLED, Rail\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "StatusLED, Rail";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(12, "There is no renderer with the name \"StatusLED, Backpack\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "StatusLED, Backpack";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(13, "There is no renderer with the name \"SequentialFlashes, Burst\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Burst";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(14, "There is no renderer with the name \"SequentialFlashes, Loop\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "SequentialFlashes, Loop";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(15, "There is no renderer with the name \"Sparks, Out\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Sparks, Out";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(16, "There is no renderer with the name \"Sparks\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Sparks";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(17, "There is no renderer with the name \"Steam, Local\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Steam, Local";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(18, "There is no renderer with the name \"Steam, World\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "Steam, World";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            // No lights, minion skins or projectile ghosts are replaced for this skin.
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for RailgunnerBody; both passes depend on the renderer names and bone paths
    /// listed in the Create method.
    /// </summary>
    private static void AddRailgunnerBodyVindictaRGDefSkin()
    {
        string bodyName = "RailgunnerBody";
        string skinName = "VindictaRGDef";

        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Ends the method, skipping the lobby pass too.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model, whose armature the path-based activations walk.
            SkinDef newSkin = CreateRailgunnerBodyVindictaRGDefSkin(mdl, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Paths and names are resolved again under the lobby display controller's object.
            SkinDef newSkin = CreateRailgunnerBodyVindictaRGDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            // Lobby failures are logged here without touching the body skin added earlier.
            InstanceLogger.LogError(e);
        }
    }

    #endregion
    #region //VictorFiend
    /// <summary>
    /// Builds the VoidSurvivorBody skin: metalcollar.001 and mdlVoidSurvivorMetal are switched off,
    /// and the head and body are switched on. Body and head share victofriendmat.mat and receive
    /// victorybody.mesh and victorhead.mesh. mdlVoidSurvivorMetal gets a mesh replacement entry
    /// with a null mesh.
    /// </summary>
    private static SkinDef CreateVoidSurvivorBodyVictorFiendDefSkin(GameObject mdl, ModelSkinController skinController)
    {
        Renderer[] renderers = mdl.GetComponentsInChildren<Renderer>(true);
        Light[] lights = mdl.GetComponentsInChildren<Light>(true);
                
        SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        SkinDefParams skinParams = ScriptableObject.CreateInstance<SkinDefParams>();
        skin.skinDefParams = skinParams;

        skin.name = "VictorFiendDef";
        skin.nameToken = "ZENNOVIK_SKIN_VICTORFIENDDEF_NAME";
        skin.rootObject = mdl;

                
        Helpers.TryCatchThrow("Icon", () =>
        {
            skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TheOccultists\\Icons\\VictorFiendDefIcon.png");
        });

                
        Helpers.TryCatchThrow("Unlockable Name", () =>
        {
            skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def =>
            {
                // Looked up by "Reanimation"; null when nothing has that cachedName.
                return def.cachedName == "Reanimation";
            });
        });
        Helpers.TryCatchThrow("Base Skins", () =>
        {
            skin.baseSkins = Array.Empty<SkinDef>();
        });

        Helpers.TryCatchThrow("Game Object Activations", () =>
        {
            // Indices 0 and 1 turn objects off, and indices 2 and 3 turn the head and body on.
            skinParams.gameObjectActivations = new SkinDefParams.GameObjectActivation[] {
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(0, "There is no renderer with the name \"metalcollar.001\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "metalcollar.001";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(1, "There is no renderer with the name \"mdlVoidSurvivorMetal\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorMetal";//game objects to change
                })).gameObject,
                shouldActivate = false,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(2, "There is no renderer with the name \"mdlVoidSurvivorHead\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorHead";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            },
            new SkinDefParams.GameObjectActivation
            {
                gameObject = Helpers.ThrowIfNull(3, "There is no renderer with the name \"mdlVoidSurvivorBody\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorBody";//game objects to change
                })).gameObject,
                shouldActivate = true,
                spawnPrefabOnModelObject = false
            }};
        });

        Helpers.TryCatchThrow("Renderer Infos", () =>
        {
            // The body is index 0 and the head index 1, both using the same material and casting
            // shadows.
            skinParams.rendererInfos = new CharacterModel.RendererInfo[] {
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/victofriendmat.mat"),//new material for the new skin
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"mdlVoidSurvivorBody\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorBody";
                })),
                hideOnDeath = false
            },
            new CharacterModel.RendererInfo
            {
                defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/victofriendmat.mat"),
                defaultShadowCastingMode = ShadowCastingMode.On,
                ignoreOverlays = false,
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"mdlVoidSurvivorHead\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorHead";
                })),
                hideOnDeath = false
            }};
        });

        Helpers.TryCatchThrow("MeshReplacements", () =>
        {
            // Three entries: body and head get bundle meshes at indices 0 and 1, while
            // mdlVoidSurvivorMetal at index 2 gets a null mesh but must still be found.
            skinParams.meshReplacements = new SkinDefParams.MeshReplacement[] {
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\victorybody.mesh"),
                renderer = Helpers.ThrowIfNull(0, "There is no renderer with the name \"mdlVoidSurvivorBody\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorBody";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TheOccultists\\Meshes\\victorhead.mesh"),
                renderer = Helpers.ThrowIfNull(1, "There is no renderer with the name \"mdlVoidSurvivorHead\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorHead";
                }))
            },
            new SkinDefParams.MeshReplacement
            {
                mesh = null,
                renderer = Helpers.ThrowIfNull(2, "There is no renderer with the name \"mdlVoidSurvivorMetal\"", renderers.FirstOrDefault(r =>
                {
                    return r.name == "mdlVoidSurvivorMetal";
                }))
            }};
        });

        Helpers.TryCatchThrow("Light Infos", () =>
        {
            skinParams.lightReplacements = Array.Empty<CharacterModel.LightInfo>();
        });
        Helpers.TryCatchThrow("Minion Skin Replacements", () =>
        {
            skinParams.minionSkinReplacements = Array.Empty<SkinDefParams.MinionSkinReplacement>();
        });

        Helpers.TryCatchThrow("Projectile Ghost Replacements", () =>
        {
            skinParams.projectileGhostReplacements = Array.Empty<SkinDefParams.ProjectileGhostReplacement>();
        });

        return skin;
    }

    /// <summary>
    /// Two-pass flow for VoidSurvivorBody, the last skin BodyCatalogInit adds.
    /// </summary>
    private static void AddVoidSurvivorBodyVictorFiendDefSkin()
    {
        string bodyName = "VoidSurvivorBody";
        string skinName = "VictorFiendDef";

        var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);

        if (!bodyPrefab)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
            return;
        }

        try
        {
            ModelLocator bdyMdlLoc = bodyPrefab.GetComponent<ModelLocator>();
            if (!bdyMdlLoc)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                // Ends the method here, so no lobby skin is attempted.
                return;
            }

            GameObject mdl = bdyMdlLoc.modelTransform.gameObject;

            ModelSkinController skinController = mdl ? mdl.GetComponent<ModelSkinController>() : null;
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // Builds against the body model; all four activation names must be found under it.
            SkinDef newSkin = CreateVoidSurvivorBodyVictorFiendDefSkin(mdl, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
            InstanceLogger.LogError(e);
        }


        try
        {
            SurvivorDef survivorDef = ContentManager.survivorDefs.FirstOrDefault(d => d.bodyPrefab == bodyPrefab);

            if (!survivorDef)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because SurvivorDef doesn't exist");
                return;
            }

            ModelSkinController skinController = survivorDef.displayPrefab.GetComponentInChildren<ModelSkinController>();
            if (!skinController)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                return;
            }

            // The lobby build needs the same four renderer names under the display controller's
            // object.
            SkinDef newSkin = CreateVoidSurvivorBodyVictorFiendDefSkin(skinController.gameObject, skinController);

            Array.Resize(ref skinController.skins, skinController.skins.Length + 1);
            skinController.skins[skinController.skins.Length - 1] = newSkin;
        }
        catch (FieldException e)
        {
            if (e.InnerException is ElementException innerE)
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}, element: {innerE.Index}");
                InstanceLogger.LogWarning(innerE.Message);
                InstanceLogger.LogError(e.InnerException);
            }
            else
            {
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
                InstanceLogger.LogWarning($"Field causing issue: {e.Message}");
                InstanceLogger.LogError(e.InnerException);
            }
        }
        catch (Exception e)
        {
            InstanceLogger.LogWarning($"Failed to add \"{skinName}\" lobby skin to \"{bodyName}\"");
            // After this handler BodyCatalogInit has no further skins to add, so a failure here is
            // the last log entry from that callback.
            InstanceLogger.LogError(e);
        }
    }

    #endregion
}
