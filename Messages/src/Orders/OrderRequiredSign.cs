using Velvotra.Serialization;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Orders
{
	/// <summary>
	/// Сущность, отображающая объект "Подчисант" для обмена по сети.
	/// </summary>
	[DataContract]
	public class OrderRequiredSign : ISerializable, INotifyPropertyChanged
	{
		/// <summary>
		/// Событие, происходит, когда было меннено свойство.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// Состояние.
		/// </summary>
		[DataMember(Name = "_state")]
		private UnitState _state;

		/// <summary>
		/// Идентификатор записи.
		/// </summary>
		[DataMember(Name = "_id")]
		private int? _id;

		/// <summary>
		/// Серийный номер подписанта.
		/// </summary>
		[DataMember(Name = "_serialNumber")]
		private string _serialNumber;

		/// <summary>
		/// ФИО подписанта.
		/// </summary>
		[DataMember(Name = "_name")]
		private string _name;

		/// <summary>
		/// Должность подписанта.
		/// </summary>
		[DataMember(Name = "_post")]
		private string _post;

		/// <summary>
		/// Организация, которую представляет подписант.
		/// </summary>
		[DataMember(Name = "_organization")]
		private string _organization;

		/// <summary>
		/// Действующий или резервный.
		/// </summary>
		[DataMember(Name = "_actual")]
		private bool _actual;

		/// <summary>
		/// Если резервный, то какой номер.
		/// </summary>
		[DataMember(Name = "_turn")]
		private int? _turn;


		/// <summary>
		/// Идентификатор записи.
		/// </summary>
		[DataMember(Name = "ID")]
		public int? ID
		{
			get { return _id; }
			set
			{
				// Assigning an equal value neither marks the record changed nor raises an event.
				if (_id == value)
					return;
				_id = value;
				// Added and Deleted are kept as they are, so a new or removed record still reads
				// that way after an edit. Only Unchanged or Changed becomes Changed.
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("ID");
			}
		}

		/// <summary>
		/// Серийный номер подписанта.
		/// </summary>
		[DataMember(Name = "SerialNumber")]
		public string SerialNumber
		{
			get { return _serialNumber; }
			set
			{
				if (_serialNumber == value)
					return;
				_serialNumber = value;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("SerialNumber");
			}
		}

		/// <summary>
		/// ФИО подписанта.
		/// </summary>
		[DataMember(Name = "PersonName")]
		public string PersonName
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;
				_name = value;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("PersonName");
			}
		}

		/// <summary>
		/// Должность подписанта.
		/// </summary>
		[DataMember(Name = "Post")]
		public string Post
		{
			get { return _post; }
			set
			{
				if (_post == value)
					return;
				_post = value;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("Post");
			}
		}

		/// <summary>
		/// Организация, которую представляет подписант.
		/// </summary>
		[DataMember(Name = "Organization")]
		public string Organization
		{
			get { return _organization; }
			set
			{
				if (_organization == value)
					return;
				_organization = value;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("Organization");
			}
		}

		/// <summary>
		/// Действующий или резервный.
		/// </summary>
		[DataMember(Name = "Actual")]
		public bool Actual
		{
			get { return _actual; }
			set
			{
				if (_actual == value)
					return;
				_actual = value;
				// Runs after _actual is cleared, so the Turn setter stores null and raises its own
				// "Turn" event before the "Actual" event.
				if (!_actual)
					Turn = null;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("Actual");
			}
		}

		/// <summary>
		/// Если резервный, то какой номер.
		/// </summary>
		[DataMember(Name = "Turn")]
		public int? Turn
		{
			get { return _turn; }
			set
			{
				if (_turn == value)
					return;
				// A reserve number is kept only while the signer is acting; otherwise Turn stays
				// null. Setting, say, 3 on a non-acting signer whose Turn is already null still
				// marks it Changed and raises the event.
				if (_actual)
					_turn = value;
				else
					_turn = null;
				if (_state != UnitState.Added && _state != UnitState.Deleted)
					_state = UnitState.Changed;
				NotifyPropertyChanged("Turn");
			}
		}

		/// <summary>
		/// Состояние.
		/// </summary>
		[DataMember(Name = "State")]
		public UnitState State { get { return _state; } private set { } }



		/// <summary>
		/// Конструктор сущности.
		/// </summary>
		public OrderRequiredSign()
		{
			// A record made this way counts as new.
			_state = UnitState.Added;
		}

		/// <summary>
		/// Конструктор сущности.
		/// </summary>
		/// <param name="id">Идентификатор записи.</param>
		/// <param name="serialNumber">Серийный номер.</param>
		/// <param name="personName">ФИО подписанта.</param>
		/// <param name="post">Должность подписанта.</param>
		/// <param name="organization">Организация.</param>
		/// <param name="actual">Действующий или резервный.</param>
		/// <param name="turn">Если резерный, то какой номер.</param>
		public OrderRequiredSign(int? id, string serialNumber, string personName, string post, string organization, bool actual, int? turn)
		{
			// Fields are set directly: the record counts as already stored, no events fire, and
			// the Turn rule is not applied to the given values.
			_state = UnitState.Unchanged;
			_id = id;
			_serialNumber = serialNumber;
			_name = personName;
			_post = post;
			_organization = organization;
			_actual = actual;
			_turn = turn;
		}

		/// <summary>
		/// Клонирует объект.
		/// </summary>
		/// <returns>Объект типа <see cref="OrderRequiredSign"/></returns>
		public OrderRequiredSign Clone()
		{
			// Actual must be assigned before Turn here: the new object starts with Actual false,
			// so a Turn set first would be dropped. Built through the setters, the copy stays in
			// the Added state and raises no events, since nothing can subscribe yet.
			return new OrderRequiredSign
			{
				ID = _id,
				SerialNumber = _serialNumber,
				PersonName = _name,
				Post = _post,
				Organization = _organization,
				Actual = _actual,
				Turn = _turn
			};
		}



		/// <summary>
		/// Конструктор для сборки с данными из потока.
		/// </summary>
		/// <param name="stream">Поток чтения.</param>
		public OrderRequiredSign(Stream stream)
		{
			// The reader is not disposed, because disposing it would also close the caller's
			// stream.
			var reader = new BinaryReader(stream);
			// Fields are read in exactly the order Write writes them. The state number is cast
			// without a range check.
			_state = (UnitState)reader.ReadInt32();
			// ID
			if (reader.ReadBoolean())
				_id = reader.ReadInt32();
			// _Serial
			_serialNumber = reader.ReadString();
			// _Name
			_name = reader.ReadString();
			// _Post
			_post = reader.ReadString();
			// _Organization
			_organization = reader.ReadString();
			// _Actual
			_actual = reader.ReadBoolean();
			// _Turn
			if (reader.ReadBoolean())
				_turn = reader.ReadInt32();
		}

		/// <summary>
		/// Метод записи объекта в поток.
		/// </summary>
		/// <param name="stream">Поток записи.</param>
		public void Write(Stream stream)
		{
			// BinaryWriter rejects null strings, so all four text fields must be non-null before
			// writing.
			var writer = new BinaryWriter(stream);
			// state
			writer.Write((int)_state);
			// id
			writer.Write(_id.HasValue);
			// A nullable value is written as a presence flag, followed by the value only when the
			// flag is true.
			if (_id.HasValue)
				writer.Write(_id.Value);
			// serial number
			writer.Write(_serialNumber);
			// person name
			writer.Write(_name);
			// post
			writer.Write(_post);
			// organization
			writer.Write(_organization);
			// actual
			writer.Write(_actual);
			// turn
			writer.Write(_turn.HasValue);
			if (_turn.HasValue)
				writer.Write(_turn.Value);
		}



		/// <summary>
		/// Функция уведомления о изменениях в сущности.
		/// </summary>
		/// <param name="name">Имя свойства.</param>
		private void NotifyPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
