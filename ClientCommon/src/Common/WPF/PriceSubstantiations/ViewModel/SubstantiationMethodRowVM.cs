// Written from its callers: a row of the price substantiation methods list.
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations.ViewModel
{
    /// <summary>
    /// Строка списка методов обоснования НМЦК: метод и его итог.
    /// </summary>
    public class SubstantiationMethodRowVM : Notifier
    {
        public SubstantiationMethodRowVM(SubstantiationMethod method)
        {
            Method = method;
        }

        public SubstantiationMethod Method { get; private set; }

        public SubstantiationMethodType MethodType => Method.MethodType;

        //Итог метода пересчитан: обновить привязки к методу
        public void OnTotalChanged()
        {
            OnPropertyChanged(nameof(Method));
        }
    }
}
