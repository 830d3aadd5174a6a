// Written from its callers CompLotHead, CriteriaTreeListView and AttribManager.
namespace Velvotra.Messages
{
    /// <summary>
    /// Адрес места поставки (атрибут типа 4, правится по КЛАДР). Форма хранения в SystemData в коде не приведена:
    /// адрес хранится одной строкой, она же выводится.
    /// </summary>
    public class OrderDestinationAddress
    {
        private readonly string _address;

        public OrderDestinationAddress()
            : this(string.Empty)
        {
        }

        /// <summary>Адрес из хранимой формы (SystemData)</summary>
        public OrderDestinationAddress(string dbFullAddress)
        {
            _address = dbFullAddress ?? string.Empty;
        }

        /// <summary>Адрес для показа (Attrib_TextValue)</summary>
        public string GetFullAddress()
        {
            return _address;
        }

        /// <summary>Адрес для хранения (SystemData)</summary>
        public string GetDBFullAddress()
        {
            return _address;
        }
    }
}
