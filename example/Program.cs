// Does the host's part and no more: loads the stand-in game's content, adds the plug-in as BepInEx
// does, makes the body catalog available, loads a language, and prints each survivor's lobby skins.
using RoR2;
using RoR2.ContentManagement;
using TheOccultists;
using UnityEngine;

GameContent.Load();
new GameObject("BepInEx_Manager").AddComponent<TheOccultistsPlugin>();
BodyCatalog.availability.MakeAvailable();
var language = new Language(new Dictionary<string, string> { ["DEFAULT_SKIN"] = "Default" });
language.LoadStrings();

foreach (SurvivorDef survivor in ContentManager.survivorDefs)
{
    Console.WriteLine($"{survivor.name} lobby ({survivor.displayPrefab.name}):");
    foreach (SkinDef skin in survivor.displayPrefab.GetComponentInChildren<ModelSkinController>().skins)
    {
        Console.WriteLine($"  {language.GetString(skin.nameToken)}: icon {NameOf(skin.icon)}, unlockable {NameOf(skin.unlockableDef)}");
        foreach (CharacterModel.RendererInfo info in skin.skinDefParams.rendererInfos)
        {
            Console.WriteLine($"    renderer {info.renderer.name}: material {NameOf(info.defaultMaterial)}, shader {NameOf(info.defaultMaterial?.shader)}");
        }
        foreach (SkinDefParams.MeshReplacement replacement in skin.skinDefParams.meshReplacements)
        {
            Console.WriteLine($"    mesh {replacement.renderer.name}: {NameOf(replacement.mesh)}");
        }
        foreach (SkinDefParams.GameObjectActivation activation in skin.skinDefParams.gameObjectActivations)
        {
            Console.WriteLine($"    object {activation.gameObject.name}: {(activation.shouldActivate ? "on" : "off")}");
        }
    }
}

static string NameOf(UnityEngine.Object asset) => asset ? asset.name : "none";
