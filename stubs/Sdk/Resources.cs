// Stand-in for the pendant's resource manager and FlexPendant system settings (DRAVEVIO.Robotics.Tps.Resources,
// Tps.Settings, TpsLib.Configuration). Strings come from the KEY=text lines of every .tpLanguage file beside
// this assembly (the pendant's own Common.en.tpLanguage and the applets'); images from the PNG files there.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.Tps.Resources
{
    public class TpsResourceManager
    {
        private static readonly string _folder = Path.GetDirectoryName(typeof(TpsResourceManager).Assembly.Location);
        private static Dictionary<string, string> _strings;
        private static readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        /// <summary>The text for key, or the key itself when no language file has it.</summary>
        public string GetString(string key)
        {
            lock (_images)
            {
                if (_strings == null)
                {
                    _strings = new Dictionary<string, string>();
                    foreach (string file in Directory.GetFiles(_folder, "*.tpLanguage"))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int separator = line.IndexOf('=');
                            if (separator > 0 && !line.StartsWith("#"))
                            {
                                _strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
                            }
                        }
                    }
                }
                string text;
                return _strings.TryGetValue(key, out text) ? text : key;
            }
        }

        /// <summary>The image in the PNG file of that name, or null when there is none.</summary>
        public Image GetImage(string name)
        {
            lock (_images)
            {
                Image image;
                if (!_images.TryGetValue(name, out image))
                {
                    string file = Path.Combine(_folder, name);
                    image = File.Exists(file) ? Image.FromFile(file) : null;
                    _images[name] = image;
                }
                return image;
            }
        }
    }
}

namespace DRAVEVIO.Robotics.TpsLib.Configuration
{
    public enum UASViewLevelTypes { Show, Hide }
}

namespace DRAVEVIO.Robotics.Tps.Settings
{
    /// <summary>The FlexPendant settings in the system folder's fp_settings.xml: an element per setting.</summary>
    public class TpsFPSystemSettings
    {
        private readonly string _file;

        public TpsFPSystemSettings(string name)
        {
            _file = Path.Combine(ControllerState.SystemPath, "fp_settings.xml");
        }

        /// <summary>The attribute of the setting's element, or null when it is not set.</summary>
        public string GetProperty(string setting, string attribute)
        {
            if (!File.Exists(_file))
            {
                return null;
            }
            XElement element = XElement.Load(_file).Element(setting);
            return element == null ? null : (string)element.Attribute(attribute);
        }
    }
}
