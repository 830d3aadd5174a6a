/*
 * Presents the properties linked to one catalog item as read-only PropertyGrid rows: WrapProperty
 * walks the item's Catalog_Prop rows and adds one descriptor per linked Properties row, and both
 * GetProperties overloads return that fixed collection whatever attribute filter is passed.
 */
using System;
using System.ComponentModel;
using Velvotra.Config;
using Velvotra.DataSets;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Показывает в PropertyGrid свойства, назначенные элементу каталога (строки Catalog_Prop):
    /// имя свойства и его тип; по строке грида видно Prop_Id (IPropDescripror) для удаления.
    /// </summary>
    public class CatalogItemPropWrapper : CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

        public static CatalogItemPropWrapper WrapProperty(CatalogDS.CatalogRow r)
        {
            CatalogItemPropWrapper wrapper = new CatalogItemPropWrapper();
            foreach (CatalogDS.Catalog_PropRow cp in r.GetCatalog_PropRows())
                if (cp.PropertiesRow != null)
                    wrapper.pdc.Add(new CatalogPropDescriptor(cp.PropertiesRow));
            return wrapper;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return pdc;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return pdc;
        }

        private class CatalogPropDescriptor : PropertyDescriptor, IPropDescripror
        {
            private readonly CatalogDS.PropertiesRow pr;

            /// <summary>
            /// The descriptor name is built from the id, so Prop_Id 12 gives "Prop_12" and two
            /// properties with the same Prop_Name still get distinct names; the grid shows
            /// DisplayName.
            /// </summary>
            public CatalogPropDescriptor(CatalogDS.PropertiesRow pr) : base("Prop_" + pr.Prop_Id, null)
            {
                this.pr = pr;
            }

            public int Prop_Id { get { return pr.Prop_Id; } }
            public override string DisplayName { get { return pr.Prop_Name; } }
            public override string Category { get { return "Свойства"; } }
            public override Type ComponentType { get { return typeof(CatalogItemPropWrapper); } }
            /// <summary>
            /// The descriptor is read-only, and SetValue and ResetValue do nothing, so nothing
            /// typed in the grid reaches the Properties row.
            /// </summary>
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return typeof(string); } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            // Тип свойства теми же словами, что в PropertyPropWrapper
            public override object GetValue(object component)
            {
                // Only the codes N, S and E get a label; any other code, such as "X", is shown as
                // the raw code.
                switch (pr.Prop_Type)
                {
                    case "N": return "Числовое";
                    case "S": return "Текстовое";
                    case "E": return "Перечисление";
                    default: return pr.Prop_Type;
                }
            }
        }
    }
}
