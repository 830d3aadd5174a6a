/*
 * Fetches the operator's initial info from the server and caches the calendar and authorized
 * agencies in static fields. It also picks the selected agency, which callers can later change
 * only to one of the loaded agencies. The properties return null until Load has run.
 */
using Velvotra.Common;
using System;
using System.Linq;
using Velvotra.Messages;

namespace Velvotra.Client.Operator {
	public static class GlobalOperatorInfo {
		#region Public methods
		public static void Load() {
			OperatorInitialInfo result = ServerProxyCommon.Instance.FetchOperatorInitialInfo();


			_calendarInfo = result.CalendarInfo;
			_authorizedAgencies = result.AuthorizedAgencies.Select((AuthorizedAgencyMessage message) => { return new AuthorizedAgency(message); }).ToArray();
			// If several agencies are flagged as default, the first one in server order is chosen.
			AuthorizedAgency defaultAgency = _authorizedAgencies.FirstOrDefault((AuthorizedAgency agency) => agency.IsDefault);

			// The fallback order is the default agency, then the first agency, then null when the
			// list is empty.
			if (defaultAgency != null) {
				_selectedAgency = defaultAgency;
			} else {
				if(_authorizedAgencies.Length > 0) {
					_selectedAgency = _authorizedAgencies[0];
				} else {
					_selectedAgency = null;
				}
			}
		}

		#endregion // Public methods

		#region Public properties
		public static CompetitionDateInfo[] CalendarInfo {
			get 
			{
				return _calendarInfo;
			}
		}

		public static AuthorizedAgency[] AuthorizedAgencies {
			get
			{
				return _authorizedAgencies;
			}
		}
		
		public static AuthorizedAgency SelectedAuthorizedAgency {
			get 
			{
				return _selectedAgency;
			}
			set 
			{
				// Contains compares by AuthorizedAgency equality. A null value is rejected unless
				// the list holds null, so only Load can leave the selection null.
				if (!AuthorizedAgencies.Contains(value)) {
					throw new ArgumentOutOfRangeException("Попытка выбрать уполномоченный орган не из списка");
				}
				_selectedAgency = value;
			}
		}
		#endregion // Public properties

		#region Fields
		private static CompetitionDateInfo[] _calendarInfo;
		private static AuthorizedAgency[] _authorizedAgencies;
		private static AuthorizedAgency _selectedAgency;
		#endregion // Fields
	}
}
