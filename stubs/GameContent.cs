// The stand-in game's content: what the game has loaded by the time BepInEx starts a plug-in. It
// registers the HGStandard shader with Addressables and builds the nine survivors that the plug-in
// gives skins to, each with a model that holds a renderer for every part the plug-in looks up.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace RoR2
{
    public static class GameContent
    {
        /// <summary>Each body's model parts, as paths from the model; each part holds a Renderer.</summary>
        private static readonly Dictionary<string, string[]> modelPartsByBody = new Dictionary<string, string[]>
        {
            ["SeekerBody"] = new[] { "meshSeekerBody" },
            ["Bandit2Body"] = new[] { "BladeMesh", "BanditPistolMesh", "Bandit2HatMesh", "BanditShotgunMesh", "Bandit2CoatMesh", "Bandit2BodyMesh", "Bandit2ArmsMesh" },
            ["CrocoBody"] = new[] { "Goo", "CrocoSpineMesh", "CrocoMesh" },
            ["CommandoBody"] = new[] { "CommandoMesh", "GunMesh.001", "GunMesh" },
            ["CaptainBody"] = new[] { "Captain", "CaptainGunArm" },
            ["MageBody"] = new[] { "Fire", "FireRing", "JetsR", "JetsL", "MageMesh", "MageCapeMesh" },
            ["ArsonistBody"] = new[] { "ArsonistWeapon", "ArsonistCanister", "ArsonistBoots", "ArsonistArmor", "Arsonist", "ArsonistChestplate", "ArsonistHead" },
            ["RailgunnerBody"] = new[]
            {
                "SMGLaser", "Monitor, Charging", "Monitor, Charged", "Monitor, Reboot", "SequentialFlashes, Burst", "SequentialFlashes, Loop",
                "Sparks, Out", "Sparks", "Steam, Local", "Steam, World",
                "mdlRailgunProto", "mdlRailGunnerBase", "mdlRailgunBackpackMesh", "mdlRailGunnerMetal", "mdlRailGunBackpackScreen",
                "RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/BottomRailSlider/BottomRail/StatusLED, Rail",
                "RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunEnd/TopRailSlider/TopRail/StatusLED, Rail",
                "RailGunnerArmature/ROOT/base/stomach/backpack/StatusLED, Backpack",
                "RailGunnerArmature/ROOT/base/stomach/backpack/PowerLED, Barrel",
                "RailGunnerArmature/ROOT/base/GunRoot/GunBarrel/GunScope/PowerLED, Barrel"
            },
            ["VoidSurvivorBody"] = new[] { "metalcollar.001", "mdlVoidSurvivorMetal", "mdlVoidSurvivorHead", "mdlVoidSurvivorBody" }
        };

        /// <summary>
        /// Loads fresh content: the shader, the nine survivors in the body catalog and the content
        /// manager, no unlockables, and a body catalog that is not yet available.
        /// </summary>
        public static void Load()
        {
            Addressables.Register("RoR2/Base/Shaders/HGStandard.shader", new Shader { name = "HGStandard" });

            var survivorDefs = new List<SurvivorDef>();
            foreach (KeyValuePair<string, string[]> body in modelPartsByBody)
            {
                var bodyPrefab = new GameObject(body.Key);
                bodyPrefab.AddComponent<ModelLocator>().modelTransform = BuildModel(body.Key, body.Value, bodyPrefab);

                var displayPrefab = new GameObject(body.Key.Replace("Body", "Display"));
                BuildModel(body.Key, body.Value, displayPrefab);

                SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
                survivorDef.name = body.Key.Replace("Body", "");
                survivorDef.bodyPrefab = bodyPrefab;
                survivorDef.displayPrefab = displayPrefab;
                survivorDefs.Add(survivorDef);
            }

            BodyCatalog.SetBodyPrefabs(survivorDefs.Select(survivorDef => survivorDef.bodyPrefab).ToArray());
            BodyCatalog.availability = new ResourceAvailability();
            ContentManager.survivorDefs = survivorDefs.ToArray();
            ContentManager.unlockableDefs = Array.Empty<UnlockableDef>();
        }

        /// <summary>A model under parent, with its parts and a skin controller holding the default skin.</summary>
        private static Transform BuildModel(string bodyName, string[] partPaths, GameObject parent)
        {
            var model = new GameObject("mdl" + bodyName.Replace("Body", ""));
            model.transform.SetParent(parent.transform);
            foreach (string partPath in partPaths)
            {
                Transform part = model.transform;
                foreach (string segment in partPath.Split('/'))
                {
                    Transform child = part.Find(segment);
                    if (child == null)
                    {
                        child = new GameObject(segment).transform;
                        child.SetParent(part);
                    }
                    part = child;
                }
                part.gameObject.AddComponent<Renderer>();
            }

            SkinDef defaultSkin = ScriptableObject.CreateInstance<SkinDef>();
            defaultSkin.name = "skin" + bodyName.Replace("Body", "") + "Default";
            defaultSkin.nameToken = "DEFAULT_SKIN";
            defaultSkin.rootObject = model;
            defaultSkin.skinDefParams = ScriptableObject.CreateInstance<SkinDefParams>();
            model.AddComponent<ModelSkinController>().skins = new[] { defaultSkin };
            return model.transform;
        }
    }
}
