// Written from its callers: the editor of one price substantiation method.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations
{
    /// <summary>
    /// Правит метод обоснования заданного типа в копии обоснования holder; по OK копия вносится в обоснование.
    /// </summary>
    public partial class Wnd_PriceSubstantiationEdit : DXWindow
    {
        /// <summary>
        /// Its substantiation is both the source of the editing copy and the target of
        /// CommitChanges on OK.
        /// </summary>
        private readonly ISubstantiationHolder _holder;

        public Wnd_PriceSubstantiationEdit(SubstantiationMethodType methodType, ISubstantiationHolder holder, ISubstantiationDictionary dictionary)
        {
            InitializeComponent();
            _holder = holder;
            // The title taken from the dictionary for this type is also the name passed to
            // GetOrCreateMethod.
            Title = dictionary.SubstantiationMethodTypes[methodType];
            //новый метод (GetOrCreateMethod) в копию не попадает: добавляем его в неё сами
            var method = holder.Substantiation.GetOrCreateMethod(methodType, Title);
            Editing = holder.Substantiation.CreateEditingCopy(method.Id);
            // An empty copy means the method was just created; adding it here keeps First() on the
            // next line from throwing on an empty list.
            if (!Editing.SubstantiationMethods.Any())
                Editing.SubstantiationMethods.Add(method);
            // The fields edit this method inside the copy, not the holder's own method.
            Method = Editing.SubstantiationMethods.First();
            // Foundations and subtypes are narrowed to those of this method type only.
            Foundations = dictionary.SubstantiationFoundations.Where(p => p.MethodType == methodType).ToList();
            SubTypes = dictionary.SubstantiationMethodSubTypes.Where(p => p.MethodType == methodType).ToList();
            // DataContext is set last, so the bindings see every property already filled.
            DataContext = this;
        }

        public PriceSubstantiation Editing { get; private set; }

        public SubstantiationMethod Method { get; private set; }

        public List<SubstantiationFoundation> Foundations { get; private set; }

        public List<SubstantiationMethodSubType> SubTypes { get; private set; }

        public bool ApplySubstantiationPrice { get; set; }

        public bool AllowEdit
        {
            get { return spFields.IsEnabled; }
            // Setting false disables both the field panel and OK, so a read-only view cannot
            // commit; the getter reads only the panel.
            set { spFields.IsEnabled = btnOk.IsEnabled = value; }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closing without OK skips this call, so edits made in Editing are dropped.
            _holder.Substantiation.CommitChanges(Editing);
            DialogResult = true;
        }
    }
}
