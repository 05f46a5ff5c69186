// Stand-in for the pendant's application framework (TAF): the attributes that list an applet in the
// Control Panel, the interfaces the pendant calls on it, and the reflector it posts messages through.
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Taf.Base
{
    public enum TacContainerType { Play }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TacAttribute : Attribute
    {
        public TacAttribute() { }
        public TacAttribute(TacContainerType containerType) { ContainerType = containerType; }
        public TacContainerType ContainerType { get; set; }
        public string[] Resources { get; set; }
    }

    /// <summary>Names the applet's title and comment keys, its assembly and the class the pendant creates.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TacControlPanelInfoAttribute : Attribute
    {
        public TacControlPanelInfoAttribute(string title, string comment, string assemblyName, string typeName)
        {
            Title = title;
            Comment = comment;
            AssemblyName = assemblyName;
            TypeName = typeName;
        }
        public string Title { get; private set; }
        public string Comment { get; private set; }
        public string AssemblyName { get; private set; }
        public string TypeName { get; private set; }
        public string ImagePath { get; set; }
    }

    public interface ITafValidate
    {
        bool ShowInCPListView();
    }

    public interface ITacSetup
    {
        bool Install(object tafSite, object initData);
        void Uninstall();
    }
}

namespace DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime
{
    /// <summary>Keeps the handlers subscribed to message categories.</summary>
    public static class TafReflector
    {
        private static readonly Dictionary<string, EventHandler> _handlers = new Dictionary<string, EventHandler>();

        public static void SubscribeCategory(object subscriber, EventHandler handler, string[] categories)
        {
            lock (_handlers)
            {
                foreach (string category in categories)
                {
                    EventHandler current;
                    _handlers.TryGetValue(category, out current);
                    _handlers[category] = current + handler;
                }
            }
        }

        public static void UnsubscribeCategory(object subscriber, EventHandler handler, string[] categories)
        {
            lock (_handlers)
            {
                foreach (string category in categories)
                {
                    EventHandler current;
                    if (_handlers.TryGetValue(category, out current))
                    {
                        _handlers[category] = current - handler;
                    }
                }
            }
        }
    }
}
