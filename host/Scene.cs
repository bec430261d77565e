// The start: does the Unity player's part and no more. It builds the game's scene (the objects,
// components and references the scripts use, the prefabs and the Inspector values), runs the frames
// and passes typed input on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Scene
{
    public const int MachineCount = 51;

    readonly Dictionary<Type, MonoBehaviour> managers = new Dictionary<Type, MonoBehaviour>();
    readonly Dictionary<object, Transform> roots = new Dictionary<object, Transform>();
    Transform canvas;

    // The store the build is for (PackagesManager.whichStore, an Inspector value).
    App_Stores appStore = App_Stores.Google;

    public Ui_Manager ui;
    public Game_Manager game;
    public GridController grid;

    public T Get<T>() where T : MonoBehaviour
    {
        return (T)managers[typeof(T)];
    }

    /// <summary>
    /// Unloads the scene that runs (OnDisable, as Unity does), then loads a fresh one with the
    /// layers, tags and script order of the project settings.
    /// </summary>
    public static Scene Load(int seed = 1, App_Stores appStore = App_Stores.Google)
    {
        foreach (var go in Engine.AllObjects.Where(o => o.transform.parent == null).ToList())
        {
            go.SetActive(false);
        }
        Engine.Reset();
        GridController.grid.Clear();
        UnityEngine.Random.InitState(seed);
        Engine.SetLayers("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Obstacle", "Truck");
        Engine.SetScriptOrder("FirstSave_SetUp", "Ui_Manager", "Game_Manager", "GridController", "TutorialManager");

        Engine.BeginLoad();
        var scene = new Scene { appStore = appStore };
        scene.Build();
        Engine.EndLoad();
        return scene;
    }

    void Build()
    {
        // One object for each of the game's managers; a reference to a manager points at it.
        foreach (var type in typeof(Game_Manager).Assembly.GetTypes()
                     .Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && t != typeof(Truck) && t != typeof(GlowAnimation)))
        {
            var go = new GameObject(type.Name);
            go.tag = type.Name;
            managers[type] = (MonoBehaviour)go.AddComponent(type);
        }
        ui = Get<Ui_Manager>();
        game = Get<Game_Manager>();
        grid = Get<GridController>();

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        var cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 8;
        camera.transform.position = new Vector3(0, 0, -10);
        canvas = Ui("Canvas", null, typeof(Canvas)).transform;

        BuildGuis();
        BuildWorld();
        SetValues();

        foreach (var f in typeof(Ui_Manager).GetFields().Where(f => f.FieldType.Name.EndsWith("_Gui")))
        {
            var holder = f.GetValue(ui) ?? (managers.TryGetValue(f.FieldType, out var gui) ? gui : Activator.CreateInstance(f.FieldType));
            f.SetValue(ui, holder);
            Fill(holder, Root(holder, f.FieldType.Name.Replace("_Gui", string.Empty)));
        }
        foreach (var m in managers.Values)
        {
            Fill(m, m.transform);
        }
        SetStartStates();
    }

    #region Building blocks

    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static GameObject World(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static Button Btn(string name, Transform parent, string textName = "Text")
    {
        var go = Ui(name, parent, typeof(Image), typeof(Button));
        var button = go.GetComponent<Button>();
        button.image = go.GetComponent<Image>();
        Txt(textName, go.transform);
        return button;
    }

    static Text Txt(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Text)).GetComponent<Text>();
    }

    static Image Img(string name, Transform parent)
    {
        return Ui(name, parent, typeof(Image)).GetComponent<Image>();
    }

    static RectTransform Rect(string name, Transform parent, float width, float height, float y = 0)
    {
        var rect = (RectTransform)Ui(name, parent).transform;
        rect.sizeDelta = new Vector2(width, height);
        rect.localPosition = new Vector3(0, y, 0);
        return rect;
    }

    Component Make(Type type, string name, Transform parent)
    {
        if (type == typeof(Button)) return Btn(name, parent);
        if (type == typeof(Toggle) || type == typeof(InputField)) return Ui(name, parent, typeof(Image), type).GetComponent(type);
        if (type == typeof(RectTransform)) return Rect(name, parent, 100, 100);
        if (type == typeof(Transform)) return World(name, parent).transform;
        if (type.Namespace == "UnityEngine.UI" || type == typeof(CanvasGroup) || type == typeof(Canvas)) return Ui(name, parent, type).GetComponent(type);
        return World(name, parent, type).GetComponent(type);
    }

    /// <summary>
    /// The root of a GUI holder: its panel, canvas group and canvas are one object under the
    /// canvas, and the holder's other parts are made below it.
    /// </summary>
    Transform Root(object holder, string name)
    {
        if (roots.TryGetValue(holder, out var made)) return made;
        var fields = holder.GetType().GetFields().ToDictionary(f => f.Name);
        GameObject root = null;
        if (fields.TryGetValue("thisPanel", out var panel) && panel.GetValue(holder) is GameObject existing && existing != null) root = existing;
        if (root == null)
        {
            root = Ui(name, canvas);
            if (panel != null) panel.SetValue(holder, root);
        }
        if (fields.TryGetValue("thisCanvasGroup", out var group) && !(group.GetValue(holder) is CanvasGroup))
            group.SetValue(holder, root.GetComponent<CanvasGroup>() ?? root.AddComponent<CanvasGroup>());
        if (fields.TryGetValue("thisCanvas", out var c) && !(c.GetValue(holder) is Canvas))
            c.SetValue(holder, root.AddComponent<Canvas>());
        if (fields.TryGetValue("thisGraphicRaycaster", out var r) && !(r.GetValue(holder) is GraphicRaycaster))
            r.SetValue(holder, root.AddComponent<GraphicRaycaster>());
        return roots[holder] = root.transform;
    }

    /// <summary>
    /// Fills the Inspector references that the scene left empty: a new part below the parent for
    /// each GameObject or component, the one instance for a manager, a blank sprite, and the
    /// serialized classes inside.
    /// </summary>
    void Fill(object holder, Transform parent)
    {
        foreach (var f in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false)) continue;
            var type = f.FieldType;
            var value = f.GetValue(holder);
            if (value is UnityEngine.Object o ? o != null : value != null) continue;

            if (type == typeof(GameObject)) f.SetValue(holder, Ui(f.Name, parent));
            else if (type == typeof(Sprite)) f.SetValue(holder, new Sprite(f.Name));
            else if (type == typeof(AudioClip)) f.SetValue(holder, new AudioClip(f.Name));
            else if (typeof(Component).IsAssignableFrom(type))
                f.SetValue(holder, managers.TryGetValue(type, out var m) ? m : Make(type, f.Name, parent));
            else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsArray && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type))
            {
                var inner = Activator.CreateInstance(type);
                f.SetValue(holder, inner);
                Fill(inner, parent);
            }
        }
    }

    static GameObject Prefab(GameObject root)
    {
        Engine.MakePrefab(root);
        return root;
    }

    #endregion
}
