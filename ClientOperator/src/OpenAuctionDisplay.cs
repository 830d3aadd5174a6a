using System;
using System.Collections.Generic;

using Velvotra.Messages;
using Velvotra.Messages.Tools;
using Velvotra.Messages.OpenAuction;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Данные для отображения
	/// </summary>
	public class OpenAuctionDisplay
	{
		private Competition competition = null;											// Информация об аукционе (для работы с формой)
		public Competition Competition
		{
			get { return competition; }
			set { competition = value; }
		}

		private Lot currentLot = Lot.Empty;												// Выбранный лот (для работы с формой)
		public Lot Lot
		{
			get { return currentLot; }
			set { currentLot = value; }
		}

		// Список заказчиков
		public PrimaryKeyCollection<Customer> CustomersList { get; set; }

		// Список лотов
		public PrimaryKeyCollection<Lot> LotsList { get; set; }

		// Список участников, подавших заявку
		public PrimaryKeyCollection<Candidate> CandidatesList { get; set; }

		// Список предложений
		public PrimaryKeyCollection<Offer> OffersList { get; set; }

		private IFormatProvider formatProvider = null;								// Информация о формате валюты
		public IFormatProvider FormatProvider
		{
			get { return formatProvider; }
			set { formatProvider = value; }
		}

		private string _zeroOfferPriceMessage = string.Empty;						// Сообщение об аукционе на право заключения лицензии
		public string ZeroOfferPriceMessage
		{
			get { return _zeroOfferPriceMessage; }
			set { _zeroOfferPriceMessage = value; }
		}

		private bool displayTradeInfo = false;										// Отображать информацию об условиях торгов
		public bool DisplayTradeInfo
		{
			get { return displayTradeInfo; }
			set { displayTradeInfo = value; }
		}
		
		/// <summary>
		/// RG3 status texts keyed by code, taken from the auction data.
		/// </summary>
		private Dictionary<int, string> _offerRg3Statuses = null;								// Словарь кодов по отключениях заявок
		public Dictionary<int, string> RG3Offers
		{
			get { return _offerRg3Statuses; }
			set { _offerRg3Statuses = value; }
		}
	}
}
