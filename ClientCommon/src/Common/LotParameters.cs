/*
 * Holds one lot's numbers, names and identifiers, with the steps, start price, period and price
 * cut. Step, minimum step and maximum step are stored as amounts, and the percent properties
 * convert them to and from fractions of the sum. Setters that clamp or convert read the current
 * sum, so Sum should be assigned first. Changing Sum later leaves stored amounts as they are and
 * shifts the fractions instead.
 */
using System;
using System.Linq;

namespace Velvotra.Common
{
	public class LotParameters
	{
		private int _id;
		private int _number;
		private string _name;
		private decimal _sum;
		private decimal _step;
		private decimal _maxStep;
		private decimal _minStep;

		private int _okdpId;
		private int[] _preferenceId;
		private int[] _constraintId;
		private int? _customerId;

		private int _stepsCount;
		private decimal _startPrice;
		private int _lotPeriod;
		private decimal _priceCut;

		public LotParameters(int id, int number, string name, decimal sum, decimal step, decimal maxStep, decimal minStep, int[] preferenceId, int[] constraintId, int? customerId, int stepsCount, decimal startPrice, int lotPeriod, decimal priceCut)
		{
			// Values are stored as given, without the clamping or name truncation the setters
			// apply; OKDPId is not taken here and stays 0 until set.
			_id = id;
			_number = number;
			_name = name;
			_sum = sum;
			this._step = step;
			this._maxStep = maxStep;
			this._minStep = minStep;
			this._preferenceId = preferenceId;
			this._constraintId = constraintId;
			_customerId = customerId;
			this._stepsCount = stepsCount;
			this._startPrice = startPrice;
			this._lotPeriod = lotPeriod;
			this._priceCut = priceCut;
		}

		public int OKDPId
		{
			get
			{
				return _okdpId;
			}
			set
			{
				_okdpId = value;
			}
		}
		
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
		
		public int Number
		{
			get
			{
				return _number;
			}
			set
			{
				_number = value;
			}
		}

		public int[] PreferenceId
		{
			get
			{
				return _preferenceId;
			}
			set
			{
				_preferenceId = value;
			}
		}

		public int[] ConstraintId
		{
			get
			{
				return _constraintId;
			}
			set
			{
				_constraintId = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value.Length > 8000)
				{
					_name = value.Substring(0, 8000);
				}
				else
				{
					_name = value;
				}
			}
		}

		public decimal Sum 
		{
			get
			{
				return _sum;
			}
			set
			{
				_sum = value;
			}
		}

		public decimal Step
		{
			get
			{
				return _step;
			}
			set
			{
				// Clamps to the range 0 to Sum; with Sum 100, a value of 150 becomes 100 and -5
				// becomes 0.
				_step = Math.Max(0.0M, Math.Min(value, _sum));
			}
		}

		public decimal StepPercent
		{
			get
			{
				// Guards against dividing by zero; Sum 200 and Step 10 give 0.05.
				return _sum == 0.0M ? 0.0M : (_step / _sum);
			}
			set
			{
				// Unlike Step, this does not clamp, so a fraction above 1 stores a step larger
				// than the sum.
				_step = _sum * value;
			}
		}

		public decimal MaxStepPercent
		{
			get
			{
				return _sum == 0.0M ? 0.0M : (_maxStep / _sum);
			}
			set
			{
				_maxStep = _sum * value;
			}
		}

		public decimal MinStepPercent
		{
			get
			{
				return _sum == 0.0M ? 0.0M : (_minStep / _sum);
			}
			set
			{
				_minStep = _sum * value;
			}
		}

		public decimal MinStep
		{
			get
			{
				return _minStep;
			}
			set
			{
				_minStep = Math.Max(0.0M, Math.Min(value, _sum));
			}
		}

		public decimal MaxStep
		{
			get
			{
				return _maxStep;
			}
			set
			{
				_maxStep = Math.Max(0.0M, Math.Min(value, _sum));
			}
		}


		public int? CustomerId
		{
			get
			{
				return _customerId;
			}
			set
			{
				_customerId = value;
			}
		}

		public int StepsCount
		{
			get
			{
				return _stepsCount;
			}
			set
			{
				_stepsCount = value;
			}
		}

		public decimal StartPrice
		{
			get
			{
				return _startPrice;
			}
			set
			{
				_startPrice = value;
			}
		}

		public int LotPeriod
		{
			get
			{
				return _lotPeriod;
			}
			set
			{
				_lotPeriod = value;
			}
		}

		public decimal PriceCut
		{
			get
			{
				return _priceCut;
			}
			set
			{
				_priceCut = value;
			}
		}

		public decimal PriceCutPercent
		{
			get
			{
				// Sum 200 and PriceCut 150 give 1 - 0.75 = 0.25; a PriceCut of 0 yields 0, not 1.
				return (_priceCut == 0.0M || _sum == 0.0M) ? 0.0M : 1.0M - (_priceCut / _sum);
			}
			set
			{
				// Inverse of the getter: 0.25 with Sum 200 stores 200 × 0.75 = 150.
				_priceCut = _sum * (1.0M - value);
			}
		}
	}
}
