using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
	//используется допускает пользователя создавать фильтры для получения голосований с которыми ему необходимо работать
	public class VotingFilter : Velvotra.Serialization.ISelfSerializable
	{
		//Идентификатор параметра голосования
		[DataMember(Name = "ParameterId")]
		public int ParameterId { get; private set; }

		//Название параметра голосования
		[DataMember(Name = "ParameterName")]
		public string ParameterName { get; private set; }

		//Возможные значения параметра
		[DataMember(Name = "Values")]
		public List<VotingFilterItem> Values { get; private set; }

		// конструктор
		protected VotingFilter()
		{
			Values = new List<VotingFilterItem>();
		}

		// конструктор
		public VotingFilter(int id, string name)
            : this()
		{
			ParameterId = id;			
            ParameterName = name;
		}

		public VotingFilter(BinaryReader br)
			: this()
		{
			ParameterId = br.ReadInt32();
			ParameterName = br.ReadString();

			// The item count comes first in the stream, then that many items; a count of zero
			// leaves Values empty, not null.
			for (int i = br.ReadInt32(), j = 0; j < i; j++)
			{
				Values.Add(new VotingFilterItem(br));
			}
		}

		public void Write(BinaryWriter bw)
		{
			// Order must stay ParameterId, ParameterName, count, items, as the reading constructor
			// expects; a null ParameterName throws here.
			bw.Write(ParameterId);
			bw.Write(ParameterName);

			bw.Write(Values.Count);
			foreach (var vfi in Values)
			{
				vfi.Write(bw);
			}
		}
    }

    //Элемент фильтра
    public class VotingFilterItem : Velvotra.Serialization.ISelfSerializable
	{
		//название - элемент комбобокса
		[DataMember(Name = "Name")]
		public string Name { get; private set; }
		//значение - Id выбранного элемента из справочника или другое значение(год, месяц, дата и т.п.)
		[DataMember(Name = "Value")]
		public string Value { get; private set; }

		public VotingFilterItem(string value, string name)
		{
			this.Value = value;
			this.Name = name;
		}

        /// <summary>
        /// Returns only Name, so a list control shows the name and not the stored Value.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Value is read before Name, the reverse of the public constructor's argument order; Write
        /// keeps the same Value-then-Name order.
        /// </summary>
        internal VotingFilterItem(BinaryReader br)
		{
			Value = br.ReadString();
			Name = br.ReadString();
		}

		public void Write(BinaryWriter bw)
		{
			bw.Write(Value);
			bw.Write(Name);
		}
	}
}
