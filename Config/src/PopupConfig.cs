/*
 * For every name in the PopupMessageTypes enum, keeps one PopupMessage with its background color
 * and description, plus a flag saying whether popups of that type may be shown. The constructor
 * builds both dictionaries from the enum. For any type missing from the section, it adds a default
 * element with AllowShow and FormBGColor attributes. AfterRead overwrites color and flag from the
 * stored elements, and BeforeWrite writes them back, creating elements where needed. Callers look
 * up types by enum member name through the indexer or GetShowProperty, and colors are stored as
 * strings produced by ColorConverter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;

using static Velvotra.Common.Constants;
using Velvotra.XmlConfig;

namespace Velvotra.Config
{
    /// <summary>
    /// Конфигурация всплывающих сообщений
    /// </summary>
    public class PopupConfig : XConfig
    {
        #region Fields
        /// <summary>
        /// Maps each enum member name to its PopupMessage. The same PopupMessage instances are the
        /// keys of _popupShow, which matches them by reference because PopupMessage does not
        /// override Equals.
        /// </summary>
        private Dictionary<string, PopupMessage> _popupTypes;
        private Dictionary<PopupMessage, bool> _popupShow;

        bool _needRebuild = false;
        #endregion //Fields

        #region Constructors
        public PopupConfig() : base("PopupConfig")
        {
            _popupTypes = new Dictionary<string, PopupMessage>();
            _popupShow = new Dictionary<PopupMessage, bool>();

            foreach(var v in Enum.GetNames(typeof(PopupMessageTypes)))
            {
                // The description comes from a DescriptionAttribute on the enum member when there
                // is one, otherwise from the member name itself.
                var fi = GetFieldInfo(v);
                string description;
                // Members not named in the switch below keep this white background.
                var color = Color.White;

                var attribute = fi.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                if (attribute != null)
                    description = attribute.Description;
                else description = fi.Name;

                PopupMessageTypes value;
                if (Enum.TryParse(fi.Name, out value))
                {
                    switch(value)
                    {
                        case PopupMessageTypes.PMT_Application:
                            color = Color.WhiteSmoke;
                            break;
                        case PopupMessageTypes.PMT_Customization:
                            color = Color.FromArgb(230, 255, 250);
                            break;
                        case PopupMessageTypes.PMT_Alarm:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_Contact:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_ControlObject:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_CPU:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_FlowMeter:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_FlowPerCard:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_NetAdress:
                            color = Color.Beige;
                            break;
                        case PopupMessageTypes.PMT_Similex:
                            color = Color.Beige;
                            break;
                    }
                }

                var popupMessage = new PopupMessage(fi.Name, color, description);
                _popupTypes.Add(fi.Name, popupMessage);
                // Every type starts as allowed, and AfterRead can later turn it off.
                _popupShow.Add(popupMessage, true);

                // Adds a default element only for types absent from the section, so stored values
                // are not overwritten here.
                if (!this.Elements.Contains(popupMessage.Name))
                {
                    _needRebuild = true;
                    var element = new XElement(popupMessage.Name);
                    element.Attributes.Add(new XAttribute("AllowShow", _popupShow[popupMessage].ToString()));
                    element.Attributes.Add(new XAttribute("FormBGColor", ColorToString(popupMessage.Color)));
                    Elements.Add(element);
                }

                if (_needRebuild)
                    this.Rebuild();

            }
        }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Доступ по имени к значения типа всплывающего сообщения
        /// </summary>
        public PopupMessage this[string name]
        {
            get
            {
                // An unknown name gives null rather than an exception.
                if(_popupTypes.ContainsKey(name))
                    return _popupTypes[name];
                return null;
            }
        }

        /// <summary>
        /// Получить разрешение для отображения всплывающего сообщения указанного типа
        /// </summary>
        public bool GetShowProperty(string name)
        {
            // An unknown name gives false, so an unlisted type is treated as not allowed.
            if(_popupTypes.ContainsKey(name))
            {
                var v = _popupTypes[name];
                if (_popupShow.ContainsKey(v))
                    return _popupShow[v];
            }
            return false;
        }

        /// <summary>
        /// Разрешения для каждого типа сообщений
        /// </summary>
        public Dictionary<PopupMessage, bool> PopupShow
        {
            // Returns the live dictionary, so changes made through it are what BeforeWrite saves.
            get { return _popupShow; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Вызывается после успешного считывания конфигурации
        /// </summary>
        protected override void AfterRead()
        {
            // GetFields also returns the enum's instance field value__, which is skipped because
            // _popupTypes holds only member names.
            foreach(var v in typeof(PopupMessageTypes).GetFields())
            {
                if (Elements.Contains(v.Name)) {
                    var xe = Elements[v.Name];
                    if (_popupTypes.ContainsKey(v.Name)) {
                        var pm = _popupTypes[v.Name];
                        // The color is changed on the shared PopupMessage, so objects already
                        // handed out through the indexer see the stored color.
                        pm.Color = ColorFromString(xe.Attributes["FormBGColor"].Value);
                        if (_popupShow.ContainsKey(pm))
                            _popupShow[pm] = xe.Attributes.GetBool("AllowShow");
                    }
                }
            }
        }
        
        /// <summary>
        /// Вызывается перед сохранением конфигурации
        /// </summary>
        protected override void BeforeWrite()
        {
            foreach (var v in Enum.GetNames(typeof(PopupMessageTypes)))
            {
                var fi = GetFieldInfo(v);
                if (_popupTypes.ContainsKey(fi.Name))
                {
                    var pm = _popupTypes[fi.Name];
                    if(!Elements.Contains(fi.Name))
                       Elements.Add(new XElement(fi.Name));
                    var e = Elements[fi.Name];
                    // Writes true when the type has no entry in _popupShow.
                    e.Attributes.SetValue("AllowShow", _popupShow.ContainsKey(pm)? _popupShow[pm]:true);
                    e.Attributes.SetValue("FormBGColor", ColorToString(pm.Color));
                }
            }
        }

        private FieldInfo GetFieldInfo(string name)
        {
            return typeof(PopupMessageTypes).GetField(name);
        }

        private Color ColorFromString(string str)
        {
            // ColorConverter writes named colors by name, for example Color.Beige as "Beige", and
            // parses the same text back. Any parse failure gives white.
            var cc = new ColorConverter();
            try
            {
                return (Color)cc.ConvertFromString(str);
            }
            catch { }
            return Color.White;
        }

        /// <summary>
        /// Returns an empty string when conversion fails.
        /// </summary>
        private string ColorToString(Color color)
        {
            var cc = new ColorConverter();
            try
            {
                return cc.ConvertToString(color);
            }
            catch { }
            return "";
        }
        #endregion // Methods
    }
}
