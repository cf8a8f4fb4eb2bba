/*
 * Runs the plug-in end to end against freshly loaded game content, one scenario per test. A test
 * may first break one survivor's body, model, display, catalog entry or unlockable, then adds the
 * plug-in component and makes the body catalog available. It then checks the skins, materials,
 * strings and log output. Skins appear only once the catalog is available, so every test calls
 * StartPlugin before MakeAvailable. Warnings and errors are read from the redirected console,
 * which the constructor captures and Dispose restores. Helpers find a survivor by body prefab name
 * and reach its body model and lobby display skin controllers.
 */
using RoR2;
using RoR2.ContentManagement;
using TheOccultists;
using UnityEngine;
using UnityEngine.AddressableAssets;

// The stand-in game's state is static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheOccultists.Tests;

/// <summary>
/// Runs the plug-in as the game joins it: fresh stand-in content, the plug-in added as a
/// component, the body catalog made available, a language loaded. The console is the log.
/// </summary>
public sealed class PluginTests : IDisposable
{
    /// <summary>
    /// Each row holds the body prefab name, the skin asset name and the text the language must
    /// return for that skin's name token. The append test ignores the third column, while the
    /// string test compares against it.
    /// </summary>
    public static readonly TheoryData<string, string, string> Skins = new()
    {
        { "SeekerBody", "MirageSeekerDef", "Emissary" },
        { "Bandit2Body", "DrifterBanditDef", "Eternal Night" },
        { "CrocoBody", "PocketAcridDef", "Affliction" },
        { "CommandoBody", "HazeCommandoDef", "Sandman" },
        { "CaptainBody", "AbramsCaptainDef", "Detective" },
        { "MageBody", "ArtiGeistDef", "Oathkeeper" },
        { "ArsonistBody", "InfernusArsiDef", "Afterburn" },
        { "RailgunnerBody", "VindictaRGDef", "Vindicated" },
        { "VoidSurvivorBody", "VictorFiendDef", "Reanimation" },
    };

    /// <summary>
    /// Kept so Dispose can put the real console back; each test gets its own instance and therefore
    /// its own log.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new();
    private readonly SurvivorDef[] survivors;

    public PluginTests()
    {
        // survivors is captured right after loading, so it keeps this test's survivors even when a
        // test later replaces ContentManager.survivorDefs.
        GameContent.Load();
        survivors = ContentManager.survivorDefs;
        // Everything written after this point lands in log, which the warning tests search as
        // text.
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    [Fact]
    public void Start_MovesEveryListedMaterialOntoTheGamesShader()
    {
        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        Shader hgStandard = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
        // The last skin on each body model is the added one; its non-null default materials are
        // collected and shared ones counted once.
        Material[] materials = survivors
            .SelectMany(survivor => BodySkins(survivor).Last().skinDefParams.rendererInfos)
            .Select(info => info.defaultMaterial)
            .Where(material => material != null)
            .Distinct()
            .ToArray();
        // Nine skins share their materials down to fourteen distinct ones, and each must end up on
        // the exact HGStandard shader instance.
        Assert.Equal(14, materials.Length);
        Assert.All(materials, material => Assert.Same(hgStandard, material.shader));
    }

    [Theory]
    [MemberData(nameof(Skins))]
    public void CatalogAvailable_AppendsTheSkinToBodyModelAndLobbyDisplay(string body, string skinName, string _)
    {
        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        SurvivorDef survivor = Survivor(body);
        ModelSkinController bodyController = Model(survivor).GetComponent<ModelSkinController>();
        ModelSkinController lobbyController = survivor.displayPrefab.GetComponentInChildren<ModelSkinController>();
        foreach (ModelSkinController controller in new[] { bodyController, lobbyController })
        {
            // The untouched default skin stays first and exactly one skin is appended after it.
            Assert.Equal(2, controller.skins.Length);
            Assert.Equal("DEFAULT_SKIN", controller.skins[0].nameToken);
            SkinDef skin = controller.skins[1];
            Assert.Equal(skinName, skin.name);
            // For example, "MirageSeekerDef" gives "ZENNOVIK_SKIN_MIRAGESEEKERDEF_NAME".
            Assert.Equal("ZENNOVIK_SKIN_" + skinName.ToUpperInvariant() + "_NAME", skin.nameToken);
            Assert.Same(controller.gameObject, skin.rootObject);
            Assert.Equal(skinName + "Icon", skin.icon.name);

            // includeInactive is true, so hidden parts still count as the controller's own.
            Renderer[] own = controller.gameObject.GetComponentsInChildren<Renderer>(true);
            SkinDefParams skinParams = skin.skinDefParams;
            // Every reference the skin holds must point into this controller's own hierarchy, so
            // the body and lobby copies never reach into each other's objects.
            Assert.All(skinParams.gameObjectActivations, activation => Assert.Contains(activation.gameObject, own.Select(renderer => renderer.gameObject)));
            Assert.All(skinParams.rendererInfos, info => Assert.Contains(info.renderer, own));
            Assert.All(skinParams.meshReplacements, replacement => Assert.Contains(replacement.renderer, own));
            Assert.Contains(skinParams.rendererInfos, info => info.defaultMaterial != null);
            Assert.Contains(skinParams.meshReplacements, replacement => replacement.mesh != null);
            // Only activations, renderer infos and mesh replacements are filled; the other lists
            // stay empty.
            Assert.Empty(skinParams.lightReplacements);
            Assert.Empty(skinParams.minionSkinReplacements);
            Assert.Empty(skinParams.projectileGhostReplacements);
        }
        // Each controller gets its own SkinDef, since rootObject differs between them.
        Assert.NotSame(bodyController.skins[1], lobbyController.skins[1]);
        // The normal path must log no warning of any kind.
        Assert.DoesNotContain("Warning", log.ToString());
    }

    [Fact]
    public void LoadStrings_SetsEverySkinNameAfterTheLanguagesOwnStrings()
    {
        StartPlugin();
        BodyCatalog.availability.MakeAvailable();
        // English already maps the Mirage token to "Mirage", yet the test expects "Emissary", so
        // the plug-in's names must be set after the language's own strings.
        var english = new Language(new Dictionary<string, string>
        {
            ["DEFAULT_SKIN"] = "Default",
            ["ZENNOVIK_SKIN_MIRAGESEEKERDEF_NAME"] = "Mirage",
        });
        // This language has none of the skin tokens, and must still get every skin name.
        var other = new Language(new Dictionary<string, string> { ["DEFAULT_SKIN"] = "Standard" });

        english.LoadStrings();
        other.LoadStrings();

        // The languages' own unrelated strings stay as they were.
        Assert.Equal("Default", english.GetString("DEFAULT_SKIN"));
        Assert.Equal("Standard", other.GetString("DEFAULT_SKIN"));
        foreach (object[] row in Skins)
        {
            string nameToken = BodySkins(Survivor((string)row[0])).Last().nameToken;
            Assert.Equal(row[2], english.GetString(nameToken));
            Assert.Equal(row[2], other.GetString(nameToken));
        }
    }

    [Fact]
    public void StartedBeforeTheCatalog_AddsNoSkinUntilItIsAvailable()
    {
        StartPlugin();
        // Before the catalog is available, each body holds only its default skin.
        Assert.All(survivors, survivor => Assert.Single(BodySkins(survivor)));

        BodyCatalog.availability.MakeAvailable();
        Assert.All(survivors, survivor => Assert.Equal(2, BodySkins(survivor).Length));
    }

    [Fact]
    public void InactivePart_IsStillFoundForTheSkin()
    {
        SurvivorDef croco = Survivor("CrocoBody");
        // Goo is deactivated before the plug-in starts, so its lookup must include inactive
        // children.
        GameObject goo = Model(croco).transform.Find("Goo").gameObject;
        goo.SetActive(false);

        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        Assert.Same(goo, BodySkins(croco).Last().skinDefParams.gameObjectActivations[0].gameObject);
    }

    [Fact]
    public void BodyMissingFromCatalog_WarnsAndAddsTheOtherEightSkins()
    {
        // The catalog is registered without ArsonistBody while its SurvivorDef still exists, so
        // only that skin can fail.
        BodyCatalog.SetBodyPrefabs(survivors.Select(survivor => survivor.bodyPrefab).Where(prefab => prefab.name != "ArsonistBody").ToArray());

        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        Assert.Contains("[Warning:The Occultists] Failed to add \"InfernusArsiDef\" skin because \"ArsonistBody\" doesn't exist", log.ToString());
        Assert.Single(BodySkins(Survivor("ArsonistBody")));
        Assert.Single(LobbySkins(Survivor("ArsonistBody")));
        AssertOtherSkinsAdded("ArsonistBody");
    }

    /// <summary>
    /// Each case removes one piece. bodySkinAdded is true when only the lobby path breaks; when the
    /// body path breaks, the lobby skin is not added either.
    /// </summary>
    [Theory]
    [InlineData("no ModelLocator", "Failed to add \"AbramsCaptainDef\" skin to \"CaptainBody\" because it doesn't have \"ModelLocator\" component", false)]
    [InlineData("no model skin controller", "Failed to add \"AbramsCaptainDef\" skin to \"CaptainBody\" because it doesn't have \"ModelSkinController\" component", false)]
    [InlineData("no SurvivorDef", "Failed to add \"AbramsCaptainDef\" lobby skin to \"CaptainBody\" because SurvivorDef doesn't exist", true)]
    [InlineData("no display skin controller", "Failed to add \"AbramsCaptainDef\" lobby skin to \"CaptainBody\" because it doesn't have \"ModelSkinController\" component", true)]
    public void MissingPart_WarnsAndLosesOnlyWhatNeedsIt(string missing, string warning, bool bodySkinAdded)
    {
        SurvivorDef captain = Survivor("CaptainBody");
        // Model and display are taken before the change, so the assertions look at the original
        // objects.
        GameObject model = Model(captain);
        GameObject display = captain.displayPrefab;
        switch (missing)
        {
            case "no ModelLocator":
                // The replacement prefab has the right name but no ModelLocator.
                BodyCatalog.SetBodyPrefabs(survivors.Select(survivor => survivor == captain ? new GameObject("CaptainBody") : survivor.bodyPrefab).ToArray());
                break;
            case "no model skin controller":
                // The locator is pointed at a new empty model, so the original model keeps its
                // controller but is never reached.
                captain.bodyPrefab.GetComponent<ModelLocator>().modelTransform = new GameObject("mdlCaptain").transform;
                break;
            case "no SurvivorDef":
                // The survivors field still holds the old array, so helpers keep finding the
                // captain.
                ContentManager.survivorDefs = survivors.Where(survivor => survivor != captain).ToArray();
                break;
            case "no display skin controller":
                captain.displayPrefab = new GameObject("CaptainDisplay");
                break;
        }

        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        // The trailing newline checks that the message ends exactly there.
        Assert.Contains("[Warning:The Occultists] " + warning + Environment.NewLine, log.ToString());
        Assert.Equal(bodySkinAdded ? 2 : 1, model.GetComponent<ModelSkinController>().skins.Length);
        // The display controller never gains a skin in any case: either its own step failed or the
        // body step did.
        Assert.Single(display.GetComponentInChildren<ModelSkinController>().skins);
        AssertOtherSkinsAdded("CaptainBody");
    }

    [Theory]
    [InlineData("Bandit2Body", "DrifterBanditDef", "Bandit2HatMesh", 2, "There is no renderer with the name \"Bandit2HatMesh\"")]
    [InlineData("RailgunnerBody", "VindictaRGDef", "TopRail", 12, "There is no renderer at path \"RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/TopRailSlider/TopRail/StatusLED, Rail\"")]
    public void PartMissingFromModel_LogsFieldAndElementAndLosesThatSkin(string body, string skinName, string part, int element, string message)
    {
        SurvivorDef survivor = Survivor(body);
        // Renaming the one transform called part makes its lookup fail, at entry 2 or 12 of the
        // activations list. Here the body skin is lost while the lobby skin is still added.
        Model(survivor).GetComponentsInChildren<Transform>(true).Single(transform => transform.name == part).name = "Renamed";

        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        // The four lines must appear consecutively: the header, the field and element, the
        // message, then the error with the exception type.
        string expected = string.Join(Environment.NewLine,
            $"[Warning:The Occultists] Failed to add \"{skinName}\" skin to \"{body}\"",
            $"[Warning:The Occultists] Field causing issue: Game Object Activations, element: {element}",
            $"[Warning:The Occultists] {message}",
            $"[Error:The Occultists] TheOccultists.ElementException: {message}");
        Assert.Contains(expected, log.ToString());
        Assert.Single(BodySkins(survivor));
        Assert.Equal(2, LobbySkins(survivor).Length);
        AssertOtherSkinsAdded(body);
    }

    [Fact]
    public void Unlockable_IsTheOneNamedAfterTheSkinsDisplayText()
    {
        // The match is on cachedName equal to the skin's display text. "other" is listed first so
        // that simply taking the first unlockable would fail, and the Captain's "Detective" has no
        // match, so it stays null.
        UnlockableDef sandman = ScriptableObject.CreateInstance<UnlockableDef>();
        sandman.cachedName = "Sandman";
        UnlockableDef other = ScriptableObject.CreateInstance<UnlockableDef>();
        other.cachedName = "Commando";
        ContentManager.unlockableDefs = new[] { other, sandman };

        StartPlugin();
        BodyCatalog.availability.MakeAvailable();

        Assert.Same(sandman, BodySkins(Survivor("CommandoBody")).Last().unlockableDef);
        Assert.Same(sandman, LobbySkins(Survivor("CommandoBody")).Last().unlockableDef);
        Assert.Null(BodySkins(Survivor("CaptainBody")).Last().unlockableDef);
    }

    /// <summary>
    /// Each call creates a new host object and adds the plug-in component to it.
    /// </summary>
    private static void StartPlugin() => new GameObject("BepInEx_Manager").AddComponent<TheOccultistsPlugin>();

    /// <summary>
    /// Single throws unless exactly one survivor has that body name.
    /// </summary>
    private SurvivorDef Survivor(string body) => survivors.Single(survivor => survivor.bodyPrefab.name == body);

    private static GameObject Model(SurvivorDef survivor) => survivor.bodyPrefab.GetComponent<ModelLocator>().modelTransform.gameObject;

    private static SkinDef[] BodySkins(SurvivorDef survivor) => Model(survivor).GetComponent<ModelSkinController>().skins;

    private static SkinDef[] LobbySkins(SurvivorDef survivor) => survivor.displayPrefab.GetComponentInChildren<ModelSkinController>().skins;

    /// <summary>
    /// Both the body and lobby of every other survivor must hold two skins, so one failure does not
    /// stop the rest.
    /// </summary>
    private void AssertOtherSkinsAdded(string failedBody)
    {
        foreach (SurvivorDef survivor in survivors.Where(survivor => survivor.bodyPrefab.name != failedBody))
        {
            Assert.Equal(2, BodySkins(survivor).Length);
            Assert.Equal(2, LobbySkins(survivor).Length);
        }
    }
}
