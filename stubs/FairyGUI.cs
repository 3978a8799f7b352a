// Stand-in for the FairyGUI UI library (namespaces FairyGUI and FairyGUI.Utils), written for this game's calls.
using System;
using System.Collections.Generic;
using System.Xml;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI.Utils
{
    // A component's element in the package description.
    public class XML
    {
        public readonly XmlElement element;
        internal readonly UIPackage package;

        internal XML(XmlElement element, UIPackage package)
        {
            this.element = element;
            this.package = package;
        }
    }
}

namespace FairyGUI
{
    public delegate void EventCallback0();

    public class EventListener
    {
        readonly List<EventCallback0> callbacks = new List<EventCallback0>();

        public void Add(EventCallback0 callback)
        {
            callbacks.Add(callback);
        }

        internal void Call()
        {
            foreach (EventCallback0 callback in callbacks.ToArray())
            {
                callback();
            }
        }
    }

    public class GObject
    {
        public string name = "";
        public bool enabled = true;
        public readonly EventListener onClick = new EventListener();

        public GComponent asCom
        {
            get { return this as GComponent; }
        }

        // A click from the host: nothing when disabled, else the button sound and the callbacks.
        public void Click()
        {
            if (!enabled)
            {
                return;
            }
            if (UIConfig.buttonSound != null)
            {
                StageCamera.main.GetComponent<AudioSource>().PlayOneShot(UIConfig.buttonSound);
            }
            onClick.Call();
        }
    }

    public class GImage : GObject
    {
    }

    public class GTextField : GObject
    {
        public string text = "";
    }

    public class GButton : GComponent
    {
    }

    public class Controller
    {
        public string name;
    }

    public class Transition
    {
        public string name;
        /// <summary>
        /// Only recorded here: no transition plays. FairyGUI starts an autoPlay transition when its
        /// component is added to the stage.
        /// </summary>
        public bool autoPlay;
    }

    public class GComponent : GObject
    {
        readonly List<GObject> children = new List<GObject>();
        readonly List<Controller> controllers = new List<Controller>();
        readonly List<Transition> transitions = new List<Transition>();

        public int numChildren
        {
            get { return children.Count; }
        }

        public GObject GetChild(string name)
        {
            return children.Find(c => c.name == name);
        }

        public GObject GetChildAt(int index)
        {
            return children[index];
        }

        public Controller GetControllerAt(int index)
        {
            return controllers[index];
        }

        public Transition GetTransition(string name)
        {
            return transitions.Find(t => t.name == name);
        }

        public Transition GetTransitionAt(int index)
        {
            return transitions[index];
        }

        // Builds the controllers, children and transitions, each kind in its order.
        public virtual void ConstructFromXML(XML xml)
        {
            foreach (XmlNode node in xml.element.ChildNodes)
            {
                if (!(node is XmlElement e))
                {
                    continue;
                }
                string n = e.GetAttribute("name");
                switch (e.Name)
                {
                    case "controller":
                        controllers.Add(new Controller { name = n });
                        break;
                    case "transition":
                        transitions.Add(new Transition { name = n, autoPlay = e.GetAttribute("autoPlay") == "true" });
                        break;
                    case "image":
                        children.Add(new GImage { name = n });
                        break;
                    case "text":
                        children.Add(new GTextField { name = n, text = e.GetAttribute("text") });
                        break;
                    case "component":
                        GObject child = xml.package.CreateItem("id", e.GetAttribute("src"));
                        child.name = n;
                        children.Add(child);
                        break;
                    default:
                        throw new Exception("UI package: unknown element <" + e.Name + "> in " + name);
                }
            }
        }
    }

    public class UIPackage
    {
        static readonly List<UIPackage> packages = new List<UIPackage>();

        public string id;
        public string name;
        readonly List<XmlElement> items = new List<XmlElement>();

        // Reads the package description, the text asset at assetPath; adding it again replaces it.
        public static UIPackage AddPackage(string assetPath)
        {
            TextAsset asset = Resources.Load<TextAsset>(assetPath);
            if (asset == null)
            {
                throw new Exception("UI package not found: " + assetPath);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(asset.text);
            XmlElement root = doc.DocumentElement;
            UIPackage pkg = new UIPackage { id = root.GetAttribute("id"), name = root.GetAttribute("name") };
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node is XmlElement e && e.Name == "component")
                {
                    pkg.items.Add(e);
                }
            }
            packages.RemoveAll(p => p.id == pkg.id);
            packages.Add(pkg);
            _ = StageCamera.main;
            return pkg;
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = packages.Find(p => p.name == pkgName);
            if (pkg == null)
            {
                // Throws here, while FairyGUI returns null for a package name that was never
                // added.
                throw new Exception("UI package not added: " + pkgName);
            }
            return pkg.CreateItem("name", resName);
        }

        // The item as its extension class if registered, else GButton or GComponent.
        internal GObject CreateItem(string attribute, string value)
        {
            XmlElement item = items.Find(e => e.GetAttribute(attribute) == value);
            if (item == null)
            {
                // Throws here, while FairyGUI logs an error and returns null when the package has
                // no such resource.
                throw new Exception("UI package " + name + ": no item " + value);
            }
            Type type = UIObjectFactory.GetExtension("ui://" + id + item.GetAttribute("id"));
            GComponent obj;
            if (type != null)
            {
                obj = (GComponent)Activator.CreateInstance(type);
            }
            else
            {
                obj = item.GetAttribute("type") == "button" ? new GButton() : new GComponent();
            }
            obj.name = item.GetAttribute("name");
            obj.ConstructFromXML(new XML(item, this));
            return obj;
        }
    }

    public static class UIObjectFactory
    {
        static readonly Dictionary<string, Type> extensions = new Dictionary<string, Type>();

        public static void SetPackageItemExtension(string url, Type type)
        {
            extensions[url] = type;
        }

        internal static Type GetExtension(string url)
        {
            return extensions.TryGetValue(url, out Type type) ? type : null;
        }
    }

    public static class UIConfig
    {
        public static AudioClip buttonSound;
    }

    public static class StageCamera
    {
        static Camera camera;

        // Made on first use (again if destroyed), with an AudioSource, kept across scene loads.
        public static Camera main
        {
            get
            {
                if (camera == null)
                {
                    GameObject go = new GameObject("Stage Camera");
                    camera = go.AddComponent<Camera>();
                    go.AddComponent<AudioSource>();
                    UnityEngine.Object.DontDestroyOnLoad(go);
                }
                return camera;
            }
        }
    }

    public class GRoot
    {
        static GRoot instance;

        public static GRoot inst
        {
            get { return instance ?? (instance = new GRoot()); }
        }

        // The windows showing, in the order they were shown.
        public readonly List<Window> windows = new List<Window>();
    }

    public class Window
    {
        public GComponent contentPane;
        /// <summary>
        /// Stored only, since nothing reads it here. FairyGUI shows a modal window above a layer
        /// that blocks input to everything under it.
        /// </summary>
        public bool modal;
        bool inited;

        public bool isShowing
        {
            get { return GRoot.inst.windows.Contains(this); }
        }

        public void Show()
        {
            if (!inited)
            {
                inited = true;
                OnInit();
            }
            if (!isShowing)
            {
                GRoot.inst.windows.Add(this);
            }
        }

        // No layout in this stand-in.
        public void Center()
        {
        }

        /// <summary>
        /// Only takes the window off the showing list here, so Show can add it again. FairyGUI's
        /// Dispose destroys the window and its content pane.
        /// </summary>
        public void Dispose()
        {
            GRoot.inst.windows.Remove(this);
        }

        protected virtual void OnInit()
        {
        }
    }
}
