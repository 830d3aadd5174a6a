/*
 * Builds a delimited text report of type "RQ" from one order's data, which is fetched from the
 * server as a DataSet. Load reads three tables in a fixed order: sender, document header and
 * position rows. It fills the sender block, one sub-document with its common info, and one record
 * per position, collecting error and warning messages along the way. ToString(divider) then writes
 * the header, the non-empty From and To blocks, and each sub-document, one record per line. Load
 * must run before ToString so that Docs holds the sub-document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
namespace Velvotra.Common.WPF.Tools.StructuredTextReport
{
	public class RQ : StructuredTextReport
	{
		public Header Header => _header;
		public Info From => _fromInfo;
		public Info To => _toInfo;
		private List<SubDoc> Docs => _docs;
		protected override string GetReportType()
		{
			return "RQ";
		}

		public override string ToString(string divider)
		{
		    string result = null;
			// Each block ends with "\r\n", so the output is one record per line, beginning with
			// the header.
			result = this.Header.ToString(divider) + "\r\n";
			if (!From.IsEmpty())
			    result += From.ToString(divider) + "\r\n";
			if (!To.IsEmpty())
			    result += To.ToString(divider) + "\r\n";
			foreach (var subDoc in Docs)
			    result += subDoc.ToString(divider);
			return result;
		}

		public override bool Load(int orderId, string userId)
		{
			// Errors, warnings and Docs are reset on each Load, so a second Load on the same
			// instance starts again from a single new sub-document.
			_loadErrors.Clear();
			_loadWarnings.Clear();
			Docs.Clear();
			// A null DataSet becomes a load error rather than an exception, and Load stops before
			// touching any table.
			DataSet dataSet = ServerProxyCommon.Instance.GetRQData(orderId, userId);
			if (dataSet == null)
			{
				_loadErrors.Add("Не удалось получить данные из базы");
				return false;
			}
			// Table 0 must have at least one row, because only its first row is read, here and
			// again for DocumentDate below.
			DataTable senderInfo = dataSet.Tables[0];
			if (senderInfo.Rows.Count == 0)
			{
				_loadErrors.Add("Не удалось найти в справочнике организацию-отправителя для заявки");
				return false;
			}
			DataTable documentInfo = dataSet.Tables[1];
			DataTable documentStrings = dataSet.Tables[2];
			this.LoadSenderInfo(senderInfo);
			Docs.Add(new SubDoc());
			// Only Docs[0] is ever created or filled, and its errors are merged into the report's
			// own error list.
			_loadErrors.AddRange(this.Docs[0].LoadCommon(documentInfo, orderId));
		    // The date comes from the sender table, not the document table. It is set after
		    // LoadCommon, so LoadCommon leaves Date unset.
		    Docs[0].Common.Date = (DateTime) senderInfo.Rows[0]["DocumentDate"];
			if (documentStrings.Rows.Count == 0)
			{
				_loadWarnings.Add("Внимание! В заявке отсутствуют позиции. Строки документа не сформированы.");
			}
			else
			{
				this.LoadDocumentStrings(documentStrings);
			}
			// Warnings, such as having no positions, do not make Load fail; only collected errors
			// do.
			return _loadErrors.Count == 0;
		}

		private void LoadSenderInfo(DataTable senderInfo)
		{
			_fromInfo.NameUBP = senderInfo.Rows[0]["SenderName"].ToString();
			// A database null turns into an empty string through ToString, so it is reported as a
			// missing value here too.
			if (_fromInfo.NameUBP == string.Empty)
			    _loadErrors.Add("Не задано наименование УБП организации-отправителя");
			_fromInfo.KodUBP = senderInfo.Rows[0]["SenderCode"].ToString();
			if (_fromInfo.KodUBP == string.Empty)
			    _loadErrors.Add("Не задан код УБП (реестровый номер) организации-отправителя");
		}

		private void LoadDocumentStrings(DataTable documentStrings)
		{
		    DocStrings docString;
		    foreach (DataRow documentRow in documentStrings.Rows)
			{
				string positionName = PositionName(documentRow);
				docString = new DocStrings();
				docString.Inn = documentRow["INN"].ToString();
				docString.Kpp = documentRow["KPP"].ToString();
				docString.Name = documentRow["RecipientName"].ToString();
			    if (docString.Name == string.Empty)
			        _loadErrors.Add($"Не указано наименование получателя для позиции {positionName}");
				docString.Acc = documentRow["RecipientAccount"].ToString();
			    if (docString.Acc == string.Empty)
			        _loadErrors.Add($"Не указан лицевой счет получателя для позиции {positionName}");
			    // The KBK column holds the budget code followed by an extra class. For a
			    // 25-character value, the first 20 characters go to Kbk and the last 5 go to
			    // AddClass.
			    var KBK = documentRow["KBK"].ToString();
			    if (KBK == string.Empty)
			    {
			        _loadErrors.Add($"Не указан код бюджетной классификации для позиции {positionName}");
			    }
			    else
			    {
				    docString.Kbk = KBK.Substring(0, 20);
				    docString.AddClass = KBK.Substring(20, KBK.Length - 20);
			    }
			    // The Sum column is checked for null before the decimal cast. Only the first of
			    // the ten Sums slots is ever filled.
			    if (documentRow.IsNull("Sum"))
			        _loadErrors.Add($"Не указана сумма первого года для позиции {positionName}");
			    else
			        docString.Sums[0] = (decimal) documentRow["Sum"];
			    Docs[0].Docs.Add(docString);
			}
		}

		/// <summary>
		/// Builds a label for error messages: the quoted PositionName when it is set, otherwise "№
		/// " followed by PositionId.
		/// </summary>
		private static string PositionName(DataRow documentRow)
		{
		    var name = documentRow["PositionName"].ToString();
		    if (name != string.Empty)
		        return $"\"{name}\"";
		    var id = (int) documentRow["PositionId"];
		    return $"№ {id}";
		}

		private List<SubDoc> _docs = new List<SubDoc>();

		public RQ()
		{
		}

		private class CommonInfo
		{
			public string Marker => _marker;
            public int Number { get; set; }
            public DateTime Date { get; set; }
            public string Inn { get; set; }
			public string Kpp { get; set; }
            public string Name { get; set; }
            public string Article { get; set; }
		    public override string ToString()
			{
				return ToString("|");
			}

			public string ToString(string divider)
			{
			    // The trailing empty element makes the line end with the divider. The date uses
			    // the "d" format of the current culture.
			    return string.Join(divider, new[]
			    {
			        _marker,
			        StringUtils.Crop(Number.ToString(), 40),
			        $"{Date:d}",
			        StringUtils.Crop(Inn, 12),
			        StringUtils.Crop(Kpp, 9),
			        StringUtils.Crop(Name, 2000),
			        StringUtils.Crop(Article, 2000),
			        ""
			    });
			}

			private readonly string _marker = "RQ";
		}

		private class DocStrings
		{
			public string Marker => _marker;
            public string Inn { get; set; }
			public string Kpp { get; set; }
			public string Name { get; set; }
			public string Acc { get; set; }
			public string Kbk { get; set; }
			public string AddClass { get; set; }
            /// <summary>
            /// There are always ten slots. Empty slots still produce their field, so the record
            /// keeps a fixed number of columns.
            /// </summary>
            public decimal?[] Sums { get; set; } = new decimal?[10];
            public override string ToString()
			{
				return ToString("|");
			}

			public string ToString(string divider)
			{
			    var result = string.Join(divider, new[]
			    {
			        _marker,
			        StringUtils.Crop(Inn, 12),
			        StringUtils.Crop(Kpp, 9),
			        StringUtils.Crop(Name, 2000),
			        StringUtils.Crop(Acc, 20),
			        StringUtils.Crop(_typeKbk, 2),
			        StringUtils.Crop(Kbk, 20),
			        StringUtils.Crop(AddClass, 20),
			        StringUtils.Crop(_local, 20),
			        ""
			    });
			    // Each sum is written with two decimals in invariant culture and followed by a
			    // divider. If only Sums[0] = 1234.5 is set, this appends "1234.50|" and then nine
			    // bare "|".
			    for (int i = 0; i < 10; i++)
				{
				    if (Sums[i].HasValue)
				    {
					    result += Sums[i].Value.ToString("F2", CultureInfo.InvariantCulture);
				    }
				    result += divider;
				}
			    return result;
			}

			private readonly string _marker = "RQST";
			private readonly string _typeKbk = "10";
			private readonly string _local = "";
		}

		private class SubDoc
		{
			public CommonInfo Common
			{
				get { return _common; }
				set { _common = value; }
			}
            public List<DocStrings> Docs { get; set; } = new List<DocStrings>();

			public override string ToString()
			{
				return ToString("|");
			}

			public string ToString(string divider)
			{
				string result = null;
				// The common info line comes first, followed by one line for each position record.
				result = _common.ToString(divider) + "\r\n";
				foreach (DocStrings docString in Docs)
				{
					result = result + docString.ToString(divider) + "\r\n";
				}
				return result;
			}

			/// <summary>
			/// Reads only the first row of the document table. Kpp is copied without a check, while
			/// an empty Name, Inn or Article adds a message to the returned array.
			/// </summary>
			public string[] LoadCommon(DataTable documentInfo, int orderId)
			{
				List<string> loadErrors = new List<string>();
				_common.Number = orderId;
				_common.Name = documentInfo.Rows[0]["Name"].ToString();
				if (_common.Name == string.Empty)
				{
					loadErrors.Add("Не указано имя заказчика заявки");
				}
				_common.Inn = documentInfo.Rows[0]["INN"].ToString();
				if (_common.Inn == string.Empty)
				{
					loadErrors.Add("Не указан ИНН заказчика заявки");
				}
				_common.Kpp = documentInfo.Rows[0]["KPP"].ToString();
				_common.Article = documentInfo.Rows[0]["Article"].ToString();
				if (_common.Article == string.Empty)
				{
					loadErrors.Add("Не указано имя предмета закупки заявки");
				}
				return loadErrors.ToArray();
			}

			private CommonInfo _common = new CommonInfo();
		}
	}
}
