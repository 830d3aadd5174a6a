/*
 * Presents one catalog property row to a property-grid style consumer through
 * ICustomTypeDescriptor. WrapProperty reuses a single static wrapper and only repoints it at the
 * given row, so every descriptor reads and writes whichever row was wrapped last. The constructor
 * builds two descriptor collections once: name and type for every row, plus the values list when
 * Prop_Type is "E". Editing the name writes the row and then sends it to the server. Editing the
 * values raises an event, and its handler rebuilds the row's enum child rows, sends those changes,
 * accepts them and merges the server reply into the cache.
 */
using System;
using System.Xml.Serialization;
using Velvotra.DataSets;
using System.ComponentModel;
using System.Xml.Schema;
using Velvotra.Common;
using System.Data;

namespace Velvotra.Client.Operator {
    public class PropertyPropWrapper : ICustomTypeDescriptor {
        #region Properties

        /// <summary>
        /// The row being presented; the nested descriptors reach it through their wrapper field, so
        /// replacing it changes what all of them read and write.
        /// </summary>
        protected CatalogDS.PropertiesRow _r;
        /// <summary>
        /// Holds only the name and type descriptors, returned for any Prop_Type other than "E".
        /// </summary>
        private PropertyDescriptorCollection pdc;
        /// <summary>
        /// Holds the same two descriptor instances as pdc plus the values descriptor, returned when
        /// Prop_Type is "E".
        /// </summary>
        private PropertyDescriptorCollection epdc;

        static PropertyPropWrapper inst;
        /// <summary>
        /// The first call creates the shared instance and later calls only swap _r, so each call
        /// returns the same object and earlier holders of it now see the new row.
        /// </summary>
        public static PropertyPropWrapper WrapProperty(CatalogDS.PropertiesRow r) {
            if (inst == null) inst = new PropertyPropWrapper();
            inst._r = r;
            return inst;
        }
        #endregion
        public PropertyPropWrapper() {
            pdc = new PropertyDescriptorCollection(null);
            epdc = new PropertyDescriptorCollection(null);
            PropertyNameDescriptor pnd = new PropertyNameDescriptor(this);
            // Handlers are stored per component, and SetValue raises them with the component it is
            // given; GetPropertyOwner returns this, so the grid passes the wrapper and the handler
            // fires.
            pnd.AddValueChanged(this, PropNameChangedHandler);
            // No change handler is attached, so type edits stay in the local row and are not sent
            // to the server.
            PropertyTypeDescriptor ptd = new PropertyTypeDescriptor(this); 

            PropertyEnumValuesDescriptor pevd = new PropertyEnumValuesDescriptor(this);
            pevd.AddValueChanged(this, EnumChangedHandler);

            pdc.Add(pnd);
            pdc.Add(ptd);

            epdc.Add(pnd);
            epdc.Add(ptd);
            epdc.Add(pevd);
        }


        #region Custom Type Descriptor Implementation
        public AttributeCollection GetAttributes() {
            return new AttributeCollection(null);
        }

        public string GetClassName() {
            return null;
        }

        public string GetComponentName() {
            return "PropertyPropWrapper";
        }

        public TypeConverter GetConverter() {
            return null;
        }

        public EventDescriptor GetDefaultEvent() {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty() {
            return null;
        }

        public object GetEditor(Type editorBaseType) {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return new EventDescriptorCollection(null);
        }

        public EventDescriptorCollection GetEvents() {
            return new EventDescriptorCollection(null);
        }


        /// <summary>
        /// The collection is chosen from the row's current Prop_Type by exact, case-sensitive
        /// comparison with "E"; the attributes argument plays no part.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            if (_r.Prop_Type.Equals("E"))
                return epdc;
            else
                return pdc;
        }

        public PropertyDescriptorCollection GetProperties() {
            if (_r.Prop_Type.Equals("E"))
                return epdc;
            else
                return pdc;
        }

        /// <summary>
        /// Returning the wrapper makes it the component passed to every descriptor, matching the
        /// component used when the change handlers were registered.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) {
            return this;
        }

        #endregion

        class PropertyNameDescriptor : PropertyDescriptor {
            PropertyPropWrapper wrapper;

            public PropertyNameDescriptor(PropertyPropWrapper parent) : base("Название", null) {
                wrapper = parent;
            }

            public override bool CanResetValue(object component) {
                return false;
            }

            public override Type ComponentType {
                get {
                    // Reports the wrapped row's runtime type rather than the wrapper's.
                    return wrapper._r.GetType();
                }
            }

            public override object GetValue(object component) {
                return wrapper._r.Prop_Name;
            }

            public override bool IsReadOnly {
                get { return false; }
            }

            public override Type PropertyType {
                get { return typeof(string); }
            }

            public override void ResetValue(object component) {
            }

            public override void SetValue(object component, object value) {
                // A value that is not a string throws InvalidCastException before anything
                // changes; otherwise the null-args notification runs PropNameChangedHandler.
                wrapper._r.Prop_Name = (string)value;
                OnValueChanged(component, null);
            }

            public override bool ShouldSerializeValue(object component) {
                return false;
            }

            public override string Category {
                get { return "Общие"; }
            }

            public override string Description {
                get { return "Название свойства"; }
            }

            public override string DisplayName {
                get { return "Название"; }
            }

            public override string Name {
                get { return "Название"; }
            }

        }
        /// <summary>
        /// Merge copies the row into a fresh DataSet with its Modified state, so that copy carries
        /// the edit to UpdateCatalog; AcceptChanges runs afterwards to set the local row back to
        /// Unchanged, and the server reply is not used.
        /// </summary>
        void PropNameChangedHandler(object sender, EventArgs e) {
            System.Data.DataSet ds = new System.Data.DataSet();
            ds.Merge(new DataRow[] { _r });
            ServerProxyCommon.Instance.UpdateCatalog(ds);
            _r.AcceptChanges();
        }
        void EnumChangedHandler(object sender, EventArgs e) {
            // The rows come back as an array, so deleting them inside the loop does not disturb
            // the enumeration; deleted rows stay in the table marked Deleted until changes are
            // accepted.
            foreach (CatalogDS.Properties_EnumRow rr in _r.GetProperties_EnumRows()) {
                rr.Delete();
            }
            // The index becomes each new row's position; for example values {"a","b"} add rows
            // ("a",0) and ("b",1). The cast succeeds because this handler is only raised by
            // PropertyEnumValuesDescriptor.SetValue.
            for (int j = 0; j < ((EnumChangedEventArgs)e).Values.Length; j++) {
                CatalogCashDS.CatalogDS.Properties_Enum.AddProperties_EnumRow(_r, ((EnumChangedEventArgs)e).Values[j], j);
            }

            System.Data.DataSet ds = new System.Data.DataSet();
            DataTable enumChanges = CatalogCashDS.CatalogDS.Properties_Enum.GetChanges();
            // GetChanges returns null when the table has nothing pending, for example an empty
            // array set on a property that had no values, and then no server call is made.
            if (enumChanges == null) return;
            ds.Merge(enumChanges);
            // Changes are accepted locally after the server call returns; the server's reply is then
            // merged into the cache.
            var reply = ServerProxyCommon.Instance.UpdateCatalog(ds);
            CatalogCashDS.CatalogDS.Properties_Enum.AcceptChanges();
            CatalogCashDS.Merge(reply);
        }

        class PropertyTypeDescriptor : PropertyDescriptor {

            PropertyPropWrapper wrapper;
            /// <summary>
            /// Exclusive standard values make a grid offer a drop-down restricted to the three
            /// labels.
            /// </summary>
            class PropertyTypeConverter : TypeConverter {
                public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
                    return true;
                }

                public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
                    return true;
                }

                /// <summary>
                /// Each converter holds its own collection, and the Converter property builds a new
                /// converter on every access.
                /// </summary>
                StandardValuesCollection sc =
                    new StandardValuesCollection(new string[]{"Числовое", "Текстовое", "Перечисление" });
                public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {

                    return sc;
                }

            }

            public PropertyTypeDescriptor(PropertyPropWrapper wrapper) : base("Тип", null) {
                this.wrapper = wrapper;
            }

            public override bool CanResetValue(object component) {
                return false;
            }

            public override Type ComponentType {
                get {
                    return wrapper._r.GetType();
                }
            }

            public override object GetValue(object component) {
                
                 // Maps the stored codes "N", "S" and "E" to their labels; any other code is shown
                 // as it is stored.
                 if (wrapper._r.Prop_Type.Equals("N"))
                        return "Числовое";
                 
                 if (wrapper._r.Prop_Type.Equals("S"))
                        return "Текстовое";
                 if(wrapper._r.Prop_Type.Equals("E"))
                        return "Перечисление";
                 return wrapper._r.Prop_Type;
            }

            public override bool IsReadOnly {
                // Being read-only, the type is shown but not edited in a property grid, so
                // SetValue is not reached that way.
                get { return true; }
            }

            public override Type PropertyType {
                get { return typeof(string); }
            }

            public override void ResetValue(object component) {
            }

            public override void SetValue(object component, object value) {
                string valueStr=(string)value;

                // Maps a label back to its code; any label outside the three falls back to "S". No
                // change event is raised.
                if(valueStr.Equals("Числовое"))
                        wrapper._r.Prop_Type = "N";
                else                      
                    if(valueStr.Equals("Текстовое"))
                        wrapper._r.Prop_Type = "S";
                else
                    if(valueStr.Equals("Перечисление"))
                        wrapper._r.Prop_Type = "E";
                else  wrapper._r.Prop_Type = "S";
                
            }

            public override bool ShouldSerializeValue(object component) {
                return false;
            }

            public override string Category {
                get { return "Общие"; }
            }

            public override string Description {
                get { return "Тип свойства"; }
            }

            public override string DisplayName {
                get { return "Тип"; }
            }

            public override string Name {
                get { return "Тип"; }
            }

            public override TypeConverter Converter {
                get {
                    return new PropertyTypeConverter();
                }
            }
        }


        class PropertyEnumValuesDescriptor : PropertyDescriptor {
            PropertyPropWrapper wrapper;

            public PropertyEnumValuesDescriptor(PropertyPropWrapper wrapper)  : base("Значения",null) {
                this.wrapper = wrapper;
            }


            public override bool CanResetValue(object component) {
                return false;
            }

            public override Type ComponentType {
                get {
                    return wrapper._r.GetType();
                }
            }

            public override object GetValue(object component) {
                   // Values are listed in the order GetProperties_EnumRows returns the child rows,
                   // which need not be the stored position order.
                   CatalogDS.Properties_EnumRow[] enumRows = wrapper._r.GetProperties_EnumRows();
                string[] results = new string[enumRows.Length];
                int i = 0;
                foreach (CatalogDS.Properties_EnumRow qr in enumRows) {
                    results[i++] =
                        qr.Enum_Value;

                }

                return results;
            }

            public override bool IsReadOnly {
                get { return false; }
            }

            public override Type PropertyType {
                get { return typeof(string[]); }
            }

            public override void ResetValue(object component) {
            }

            public override void SetValue(object component, object value) {
                string[] resultValue = (string[])value;
                // The row is not touched here; the new array travels in the event to
                // EnumChangedHandler, which replaces the child rows and talks to the server.
                OnValueChanged(component, new EnumChangedEventArgs(resultValue));
            }

            public override bool ShouldSerializeValue(object component) {
                return false;
            }

            public override string Category {
                get { return "Общие"; }
            }

            public override string Description {
                get { return "Значения свойства"; }
            }

            public override string DisplayName {
                get { return "Значения"; }
            }

            public override string Name {
                get { return "Значения"; }
            }

        }
        public class EnumChangedEventArgs : EventArgs {
            /// <summary>
            /// Holds the array reference exactly as passed to the descriptor, without copying it.
            /// </summary>
            public string[] Values;

            public EnumChangedEventArgs(string[] enumValues) {
                Values = enumValues;
            }

        }
    }

}
