/*
 * Lets a property grid show and edit one catalog property row, which is any object that reads an
 * ICustomTypeDescriptor. WrapProperty points one shared wrapper at a row. GetProperties then gives
 * the grid a name descriptor and a type descriptor, plus an enum-values descriptor when the row's
 * Prop_Type is "E". Every descriptor reads and writes the row through the wrapper's current _r
 * when it is called. Name and value edits raise ValueChanged on their descriptor, and the
 * wrapper's handlers pass the changed data to ServerProxyCommon.Instance.UpdateCatalog and then
 * accept it locally.
 */
using System;
using System.ComponentModel;
using System.Data;


namespace Velvotra.Common
{
    public class PropertyPropWrapper : ICustomTypeDescriptor
    {
        /// <summary>
        /// The row being shown. Descriptors never store a row, so replacing this field changes what
        /// every descriptor reads and writes. It must be set before GetProperties or any descriptor
        /// method runs.
        /// </summary>
        protected Velvotra.DataSets.CatalogDS.PropertiesRow _r;
        /// <summary>
        /// Descriptor set for rows whose Prop_Type is not "E": the name and type descriptors.
        /// </summary>
        private PropertyDescriptorCollection pdc;
        /// <summary>
        /// Descriptor set for enum rows. It holds the same name and type descriptor objects as pdc,
        /// followed by the enum-values descriptor.
        /// </summary>
        private PropertyDescriptorCollection epdc;
        /// <summary>
        /// The single instance handed out by WrapProperty, so anyone holding an earlier result now
        /// sees whichever row was wrapped last.
        /// </summary>
        private static PropertyPropWrapper inst;
        /// <summary>
        /// Creates the instance on the first call only, then on every call points it at r and
        /// returns it.
        /// </summary>
        public static PropertyPropWrapper WrapProperty(Velvotra.DataSets.CatalogDS.PropertiesRow r)
        {
            if (inst == null)
            {
                inst = new PropertyPropWrapper();
            }
            inst._r = r;
            return inst;
        }

        public PropertyPropWrapper()
        {
            pdc = new PropertyDescriptorCollection(null);
            epdc = new PropertyDescriptorCollection(null);
            // Each descriptor is given the wrapper, not a row, so it reaches the current _r
            // whenever it is called.
            PropertyNameDescriptor nameDesc = new PropertyNameDescriptor(this);
            // A name edit raises this handler after the row is written, and the handler then
            // sends the change to the server and accepts it on the row.
            nameDesc.AddValueChanged(this, PropNameChangedHandler);
            PropertyTypeDescriptor typeDesc = new PropertyTypeDescriptor(this);
            PropertyEnumValuesDescriptor enumValueDesc = new PropertyEnumValuesDescriptor(this);
            // A handler added with AddValueChanged is tied to the component passed in, here the
            // wrapper. It runs only when SetValue is called with that same component, which
            // GetPropertyOwner provides.
            enumValueDesc.AddValueChanged(this, EnumChangedHandler);
            pdc.Add(nameDesc);
            pdc.Add(typeDesc);
            epdc.Add(nameDesc);
            epdc.Add(typeDesc);
            epdc.Add(enumValueDesc);
        }
        /// <summary>
        /// Carries the edited value array from the enum-values descriptor's SetValue to
        /// EnumChangedHandler.
        /// </summary>
        public class EnumChangedEventArgs : EventArgs
        {
            public EnumChangedEventArgs(string[] enumValues)
            {
                Values = enumValues;
            }
            public string[] Values;
        }

        private class PropertyNameDescriptor : PropertyDescriptor
        {
            private PropertyPropWrapper wrapper;
            public PropertyNameDescriptor(PropertyPropWrapper parent) : base("Название",null)
            {
                wrapper = parent;
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                // Reports the runtime type of the row currently wrapped.
                get { return wrapper._r.GetType(); }
            }

            public override object GetValue(object component)
            {
                return wrapper._r.Prop_Name;
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return typeof(string); }
            }

            public override void ResetValue(object component)
            {

            }

            /// <summary>
            /// Casts with (string), so a value of any other type throws InvalidCastException. The
            /// row is written before OnValueChanged, so the handler sends the new name. The event
            /// args are null because PropNameChangedHandler does not read them.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                wrapper._r.Prop_Name = (string)value;
                OnValueChanged(component, null);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            public override string Category
            {
                get
                {
                    return "Общие";
                }
            }

            public override string Description
            {
                get
                {
                    return "Название свойства";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Название";
                }
            }

            public override string Name
            {
                get
                {
                    return "Название";
                }
            }
        }

        private class PropertyTypeDescriptor : PropertyDescriptor
        {
            private PropertyPropWrapper wrapper;
            public PropertyTypeDescriptor(PropertyPropWrapper wrapper) : base("Тип",null)
            {
                this.wrapper = wrapper;
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return wrapper._r.GetType(); }
            }

            public override object GetValue(object component)
            {
                // Maps the stored codes to display strings: "N", "S" and "E" each get their own
                // label. Any other code is returned unchanged.
                if (wrapper._r.Prop_Type.Equals("N"))
                {
                    return "Числовое";
                }
                else if (wrapper._r.Prop_Type.Equals("S"))
                {
                    return "Текстовое";
                }
                else if (wrapper._r.Prop_Type.Equals("E"))
                {
                    return "Перечисление";
                }
                else
                {
                    return wrapper._r.Prop_Type;
                }
            }

            /// <summary>
            /// Read-only, so a grid shows the type but does not call SetValue from its editor.
            /// </summary>
            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return typeof(string); }
            }

            public override void ResetValue(object component)
            {

            }

            /// <summary>
            /// Reverses the GetValue mapping, and any unknown string is stored as "S". No
            /// ValueChanged is raised here, so nothing is sent to the server.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                String type = (String)value;
                if (type.Equals("Числовое"))
                {
                    wrapper._r.Prop_Type = "N";
                }
                else if (type.Equals("Текстовое"))
                {
                    wrapper._r.Prop_Type = "S";
                }
                else if (type.Equals("Перечисление"))
                {
                    wrapper._r.Prop_Type = "E";
                }
                else
                {
                    wrapper._r.Prop_Type = "S";
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            public override string Category
            {
                get
                {
                    return "Общие";
                }
            }

            public override string Description
            {
                get
                {
                    return "Тип свойства";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Тип";
                }
            }

            public override string Name
            {
                get
                {
                    return "Тип";
                }
            }

            /// <summary>
            /// Offers exactly the three type labels. Because the list is exclusive, an editor lets
            /// the user pick only one of them.
            /// </summary>
            private class PropertyTypeConverter : TypeConverter
            {

                public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
                {
                    return true;
                }

                public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
                {
                    return true;
                }

                public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
                {
                    return sc;
                }

                private StandardValuesCollection sc = new StandardValuesCollection(new String[] { "Числовое", "Текстовое", "Перечисление" });
            }
            /// <summary>
            /// Returns a new converter on each access, each with its own copy of the three labels.
            /// </summary>
            public override TypeConverter Converter
            {
                get
                {
                    return new PropertyTypeConverter();
                }
            }
        }

        private class PropertyEnumValuesDescriptor : PropertyDescriptor
        {
            private PropertyPropWrapper wrapper;
            public PropertyEnumValuesDescriptor(PropertyPropWrapper wrapper) : base("Значения",null)
            {
                this.wrapper = wrapper;
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return wrapper._r.GetType(); }
            }

            /// <summary>
            /// Builds the array from the row's child enum rows in the order GetProperties_EnumRows
            /// returns them. A property with no enum rows gives an empty array, not null.
            /// </summary>
            public override object GetValue(object component)
            {
                // Поиск записей о значениях перечислениий
                Velvotra.DataSets.CatalogDS.Properties_EnumRow[] enums = wrapper._r.GetProperties_EnumRows();
                string[] retVal = new string[enums.Length];
                int count = 0;
                foreach (Velvotra.DataSets.CatalogDS.Properties_EnumRow er in enums)
                {
                    retVal[count++] = er.Enum_Value;
                }
                return retVal;
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return typeof(String[]); }
            }

            public override void ResetValue(object component)
            {

            }

            public override void SetValue(object component, object value)
            {
                // Writes no rows. The array travels in EnumChangedEventArgs, and
                // EnumChangedHandler rebuilds the rows from it.
                String[] values = (String[])value;
                OnValueChanged(component, new EnumChangedEventArgs(values));
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            public override string Category
            {
                get
                {
                    return "Общие";
                }
            }

            public override string Description
            {
                get
                {
                    return "Значения свойства";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Значения";
                }
            }

            public override string Name
            {
                get
                {
                    return "Значения";
                }
            }
        }

        /// <summary>
        /// The remaining ICustomTypeDescriptor members return empty collections, null or a fixed
        /// name. Only properties are customised.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return new AttributeCollection(null);
        }

        public string GetClassName()
        {
            return null;
        }

        public string GetComponentName()
        {
            return "PropertyPropWrapper";
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// Ignores the attribute filter. The set is chosen only by Prop_Type. For example, a row
        /// with "N" gets two descriptors and a row with "E" gets three.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (_r.Prop_Type.Equals("E"))
            {
                return epdc;
            }
            return pdc;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            if (_r.Prop_Type.Equals("E"))
            {
                return epdc;
            }
            return pdc;
        }

        /// <summary>
        /// Returning the wrapper makes the grid pass it as the component to every descriptor, which
        /// matches the key used for the ValueChanged handlers.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Copies the row into a new DataSet and sends it to the server. AcceptChanges then marks
        /// the row unchanged, so later GetChanges calls report only later edits.
        /// </summary>
        private void PropNameChangedHandler(Object sender, EventArgs e)
        {
            DataSet modifiedTarget = new DataSet();
            modifiedTarget.Merge(new DataRow[] { _r });
            ServerProxyCommon.Instance.UpdateCatalog(modifiedTarget);
            _r.AcceptChanges();
        }

        private void EnumChangedHandler(Object sender, EventArgs e)
        {
            // Replaces every value of this property. All of its existing enum rows are marked
            // deleted first, then the new ones are added.
            foreach (Velvotra.DataSets.CatalogDS.Properties_EnumRow er in _r.GetProperties_EnumRows())
            {
                er.Delete();
            }
            // The loop index becomes the third argument, so values {"a","b"} become rows (a,0) and
            // (b,1). An empty array leaves the property with no values, and the deletions are
            // still sent.
            for (int i = 0; i < ((EnumChangedEventArgs)e).Values.Length; ++i)
            {
                CatalogCashDS.CatalogDS.Properties_Enum.AddProperties_EnumRow(_r, ((EnumChangedEventArgs)e).Values[i], i);
            }
            DataSet modifiedTargetEr = new DataSet();
            // GetChanges takes every pending change in the whole Properties_Enum table, not only
            // this property's rows, and all of them are sent. AcceptChanges then commits all of
            // them and drops the deleted rows.
            DataTable changesEr = CatalogCashDS.CatalogDS.Properties_Enum.GetChanges();
            // GetChanges returns null when the table has no pending changes. In that case nothing
            // is sent, but AcceptChanges below still runs.
            if (changesEr != null)
            {
                modifiedTargetEr.Merge(changesEr);
                ServerProxyCommon.Instance.UpdateCatalog(modifiedTargetEr);
            }
            CatalogCashDS.CatalogDS.Properties_Enum.AcceptChanges();
        }
    }
}
