/*
 * Holds one extra-check request linked to an order, serialized in binary alongside its
 * ExtraCheckSection. Setters raise PropertyChanged and call the base class's state methods, so
 * editing a loaded row marks it modified and toggling IsChecked decides whether the row is added
 * or removed. Read and Write must list fields in the same order, each optional one preceded by a
 * presence flag.
 */
using System;
using System.ComponentModel;
using Velvotra.Messages.Entities;



namespace Velvotra.Messages.Orders
{
	// класс сообщения для заказов ЭК на рекламацию, используется в комлекте с ExtraCheckSection
		public class OrderExtraCheckRequest : BaseDataClass, Velvotra.Serialization.ISerializable, INotifyPropertyChanged
		{
			private bool _isChecked;
			private string _specificParameters;
			private string _extraCheckResult;

			public int? ExtraCheckRequest_Id { get; set; }
			public int? Order_Id { get; set; }

			public string SpecificParameters
			{
				get { return _specificParameters; }
				set
				{
					_specificParameters = value;
					OnPropertyChanged("SpecificParameters");
					// вычисляем состояние
					if (IsUnchangedState())
						SetModifiedState();
				}
			}

			public string ExtraCheckResult
			{
				get { return _extraCheckResult; }
				set
				{
					_extraCheckResult = value;
					OnPropertyChanged("ExtraCheckResult");
					// вычисляем состояние
					if (IsUnchangedState())
						SetModifiedState();
				}
			}

			/// <summary>
			/// признак выделения заказа на ЭК
			/// свойство не синхронизуеться - для служебных работ
			/// </summary>
			public bool IsChecked
			{
				get { return _isChecked; }
				set
				{
					_isChecked = value;
					OnPropertyChanged("IsChecked");
					// меняем состояние
					UpdateCurrentState();
				}
			}

			/// <summary>
			/// поле для объединения параметров ЭК и рекламации(накладной)
			/// </summary>
			public ExtraCheckSection ExtraCheckSection { get; set; } = new ExtraCheckSection();

			/// <summary>
			/// признак заполнения поля ExtraCheckResult
			/// </summary>
			public bool ExtraCheckResultIsNotEmpty => !String.IsNullOrEmpty(ExtraCheckResult);


			public OrderExtraCheckRequest()
			{
			}

			public OrderExtraCheckRequest(ExtraCheckSection extraCheckSection)
			{
				ExtraCheckSection = extraCheckSection;
			}

			public OrderExtraCheckRequest(System.IO.Stream stream)
			{
				Read(stream);
			}

			public override void Read(System.IO.Stream stream)
			{
				System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
				// Each optional field is read only when its flag is true; otherwise it keeps its
				// default, so an empty string that was written comes back as null.
				if (reader.ReadBoolean())
					ExtraCheckRequest_Id = reader.ReadInt32();
				if (reader.ReadBoolean())
					Order_Id = reader.ReadInt32();
				if (reader.ReadBoolean())
					SpecificParameters = reader.ReadString();
				if (reader.ReadBoolean())
					ExtraCheckResult = reader.ReadString();
				// The nested section reads from the same stream, so its bytes must sit exactly
				// between ExtraCheckResult and IsChecked, matching Write.
				this.ExtraCheckSection = new ExtraCheckSection(stream);
				IsChecked = reader.ReadBoolean();
				// RowState is read last because the setters above, especially IsChecked, change
				// state; this line overwrites whatever they produced.
				RowState = (System.Data.DataRowState)reader.ReadInt32();
			}

			public override void Write(System.IO.Stream stream)
			{
				System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
				// Example: an Id of 5 writes true followed by the Int32 5; a null Id writes only
				// false.
				writer.Write(ExtraCheckRequest_Id != null);
				if (ExtraCheckRequest_Id != null)
					writer.Write((int)ExtraCheckRequest_Id);
				writer.Write(Order_Id != null);
				if (Order_Id != null)
					writer.Write((int)Order_Id);
				writer.Write(!String.IsNullOrEmpty(SpecificParameters));
				if (!String.IsNullOrEmpty(SpecificParameters))
					writer.Write(SpecificParameters);
				writer.Write(!String.IsNullOrEmpty(ExtraCheckResult));
				if (!String.IsNullOrEmpty(ExtraCheckResult))
					writer.Write(ExtraCheckResult);
				this.ExtraCheckSection.Write(stream);
				writer.Write(IsChecked);
				writer.Write((int)RowState);
			}


			#region INotifyPropertyChanged

			public event PropertyChangedEventHandler PropertyChanged;

			public void OnPropertyChanged(string name)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(name));
				}
			}

			#endregion

			// обновляет состояние объекта в зависимости от целостности данных
			private void UpdateCurrentState()
			{
				// When checked, a deleted row first becomes modified, then becomes added if it is
				// detached or has no Id; so a deleted row with a null Id ends up added.
				if (IsChecked)
				{
					if (IsDeletedState())
						SetModifiedState();
					if (IsDetachedState() || ExtraCheckRequest_Id == null)
						SetAddedState();
				}
				else
					SetDeletedOrDetachedState();
			}


		}
	
}
