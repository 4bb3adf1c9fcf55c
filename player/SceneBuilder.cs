// Stands in for the Unity scene files: builds each scene's objects in code.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's root objects in code and uses reflection to fill script fields with child
/// objects named after those fields.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// The array index is the scene number passed to Build. "MainCamera" is built as a camera, and
    /// every other name is a script type added to its own root.
    /// </summary>
    private static readonly string[][] scenes =
    {
        new[] { "SoundManager", "PlayGamesScript", "MenuManager", "MainCamera" },
        new[] { "LoadingManager", "MainCamera" },
        new[] { "SoundManager", "PlayGamesScript", "GameManager", "MainCamera" },
    };

    /// <summary>
    /// Objects with these exact names are deactivated once they have been built.
    /// </summary>
    private static readonly string[] hidden =
    {
        "BuildMenu", "DetailMenu", "CommandMenu", "TradeMenu", "OptionsMenu", "MessageBox", "WarningBox", "RevealAnim", "ImgSelection", "pnlTab2"
    };

    // Panel the code shows and hides, fields of the same script that the scene nests inside it.
    private static readonly (string panel, string fields)[] panels =
    {
        ("pnlTab1", "btnBuild[0-8]"),
        ("pnlTab2", "btnBuild(9|1[0-7])"),
        ("pnlRequirement", "btnExecute|txtReq.+"),
        ("pnlProgress", "imgProgressBar|txtTimeRemain|btnCancel"),
        ("pnlStat4", "txtStat4|txtStatValue4|imgStat4[ab]"),
        ("pnlStat5", "txtStat5|txtStatValue5|btnStat5(Ext|Add)"),
        ("pnlStat6", "imgStat6|txtStat6"),
        ("pnlCommand", "(txt|img|txtTitle)(Memory|Electricity|Component|Point|Water|Oxygen|Food|Credit|PanteniteOre|Pantenite|Worker|Morale)"),
        ("pnlObjective", "(img|txt)Objective\\d|btnReward"),
        ("pnlAlarm", "pnlAlarm.+|txtAlarmDesc"),
    };

    // Object name pattern, components it carries, children the code finds (Name#N: Name0..Name(N-1)).
    private static readonly (string name, string components, string children)[] table =
    {
        ("OptionsMenu", "MenuOptionsManager", ""),
        ("pnlDroneStation", "DetailMenuDrone", ""),
        ("pnlTechLab", "DetailMenuTech", ""),
        ("pnlMining", "MenuProduction", "PnlMiningTxtTitle#6"),
        ("pnlCorporate", "MenuCorporate", ""),
        ("pnlLifeSupport", "MenuLifeSupport", "PnlLifeSupportTxtTitle#5 PnlLifeSupportImage#3"),
        ("pnlBase", "TouchRotateScript DragScript", ""),
        ("quad", "MeshRenderer ParallaxScript", ""),
        ("MessageBox", "RectTransform CenterScript", "Img"),
        ("WarningBox", "RectTransform CenterScript", ""),
        ("RevealAnim", "", "BtnClose Text"),
        ("btnSlots\\d+", "", "Image Image1 Bg"),
        ("btnBuild\\d+", "", "TxtTitle TxtID TxtDesc TxtCost1 TxtCost2 TxtCost3 TxtCost4"),
        ("slider\\d", "", "Background1"),
        ("PnlLifeSupportImage\\d|imgState.+", "", "Text"),
        ("pnlAlarm.+", "", "TxtTitle"),
        ("btnDrones\\d+", "", "ImgMaintenance"),
        ("BtnTech\\d+", "", "Image ImgSelection"),
        ("items\\d+", "Image", "TxtTitle Image TxtAmount"),
        ("pnlInfo", "", "Text Image"),
    };

    /// <summary>
    /// The index must be 0, 1 or 2. Each camera gets orthographic size 5 and field of view 60, and
    /// only scene 2's camera also gets CameraManager with a 16:9 target and PinchZoom.
    /// </summary>
    public static void Build(int index)
    {
        foreach (string name in scenes[index])
        {
            var go = new GameObject(name);
            if (name != "MainCamera")
            {
                Fill(go.AddComponent(TypeOf(name)));
                continue;
            }
            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            camera.fieldOfView = 60;
            if (index == 2)
            {
                var manager = go.AddComponent<CameraManager>();
                manager.targetAspectW = 16;
                manager.targetAspectH = 9;
                go.AddComponent<PinchZoom>();
            }
        }
    }

    /// <summary>
    /// Looks in the game script assembly first, then UnityEngine, then UnityEngine.UI, and returns
    /// null when none of them has the name.
    /// </summary>
    private static Type TypeOf(string name)
    {
        Assembly engine = typeof(GameObject).Assembly;
        return typeof(Core).Assembly.GetType(name) ?? engine.GetType("UnityEngine." + name) ?? engine.GetType("UnityEngine.UI." + name);
    }

    // Gives each null public field of an engine object type a child named after the field.
    private static void Fill(Component script)
    {
        // Only public instance fields declared on the script's own class are filled; inherited
        // fields are left alone.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Skips fields that already hold a value, fields whose type is outside the engine
            // assembly (numbers, strings, game scripts), and engine types that are neither
            // GameObject nor a Component.
            if (field.GetValue(script) != null || type.Assembly != typeof(GameObject).Assembly || !(type == typeof(GameObject) || type.IsSubclassOf(typeof(Component))))
                continue;
            if (!field.FieldType.IsArray)
            {
                field.SetValue(script, Make(script.transform, field.Name, type, true));
                continue;
            }
            // Array lengths come from the game's own data, and any other array gets 5. The drone
            // count is read from a fresh DroneControlStation, which holds six slots.
            int length = field.Name switch
            {
                "btnSlots" => Core.slotTotal,
                "BtnTech" => TechManager.techs.Length,
                "btnDrones" => new Modules.DroneControlStation().drones.Count,
                "audioAmbient" => 3,
                _ => 5, // MenuCorporate.items: the five companies
            };
            Array array = Array.CreateInstance(type, length);
            // Elements are named with the field name plus their index, for example BtnTech0,
            // BtnTech1 and so on.
            for (int i = 0; i < length; i++)
                array.SetValue(Make(script.transform, field.Name + i, type, true), i);
            field.SetValue(script, array);
        }
        // Runs after all fields exist. Any direct child whose name fully matches a pattern is
        // moved under that panel, provided the panel was created as a field.
        Transform root = script.transform;
        foreach (var entry in panels)
        {
            Transform panel = root.Find(entry.panel);
            // The children are copied to a list first, because SetParent changes the child list
            // while it is being walked.
            foreach (Transform child in Enumerable.Range(0, root.childCount).Select(root.GetChild).ToList())
            {
                // The pattern is anchored, so "btnBuild[0-8]" takes btnBuild8 but not btnBuild10,
                // which belongs to pnlTab2.
                if (panel != null && Regex.IsMatch(child.name, "^(" + entry.fields + ")$"))
                    child.SetParent(panel);
            }
        }
    }

    /// <summary>
    /// Returns the new component, or the GameObject itself when the requested type is GameObject.
    /// Only direct script fields (isField) get an Animator.
    /// </summary>
    private static object Make(Transform parent, string name, Type type, bool isField)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        if (type == typeof(Button))
            go.AddComponent<Image>();
        Component component = type == typeof(GameObject) ? null : go.AddComponent(type);
        if (isField && (type == typeof(GameObject) || type == typeof(Button) || type == typeof(Image)))
            go.AddComponent<Animator>();
        if (type == typeof(Button))
            Make(go.transform, "Text", typeof(Text), false);
        // Every table row whose pattern matches the whole name applies, so one object can collect
        // the components and children of several rows.
        foreach (var entry in table)
        {
            if (!Regex.IsMatch(name, "^(" + entry.name + ")$"))
                continue;
            foreach (string part in entry.components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // Scripts added from the table are filled as well, recursing into their own
                // fields.
                Component added = go.AddComponent(TypeOf(part));
                if (added is MonoBehaviour)
                    Fill(added);
            }
            foreach (string child in entry.children.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = child.Split('#');
                // "Name#N" expands to Name0 through Name(N-1). For example, "PnlMiningTxtTitle#6"
                // gives PnlMiningTxtTitle0 to PnlMiningTxtTitle5, while a name without # makes a
                // single child.
                int count = range.Length == 1 ? 1 : int.Parse(range[1]);
                for (int i = 0; i < count; i++)
                {
                    string childName = range.Length == 1 ? child : range[0] + i;
                    // The name decides the type. "Text" or any name containing "Txt" becomes Text,
                    // a name starting with "Btn" becomes Button, and anything else becomes Image.
                    // For example, "ImgMaintenance" is an Image and "BtnClose" is a Button.
                    Type childType = childName == "Text" || childName.Contains("Txt") ? typeof(Text) : childName.StartsWith("Btn") ? typeof(Button) : typeof(Image);
                    Make(go.transform, childName, childType, false);
                }
            }
        }
        // A GameObject field whose name is also a script class in the game assembly gets that
        // script added and filled.
        Type script = typeof(Core).Assembly.GetType(name);
        if (type == typeof(GameObject) && script != null && script.IsSubclassOf(typeof(MonoBehaviour)))
            Fill(go.AddComponent(script));
        // Deactivation comes last, so the whole subtree is already built before the object is
        // hidden.
        if (Array.IndexOf(hidden, name) >= 0)
            go.SetActive(false);
        return component == null ? go : component;
    }
}
