/*
 * Holds a pair of planning positions, a target and a source, and reports whether the pair is empty
 * or matched. Setters raise change notifications, including for the computed flags that depend on
 * the source. The pair is stored in a stream as a presence flag followed by the position for the
 * target, then the same for the source. Read consumes that layout, and OutRead builds a fresh pair
 * from a stream.
 */
namespace Velvotra.Messages.Entities.Plan
{
    using Velvotra.Messages.Entities.Plan.Plan2014;
	
    using Velvotra.Serialization;
		
	using System.IO;
	
	using System.ComponentModel;

    /// <summary>
    /// Пара 
    /// </summary>
	public class PlanPositionPair : ISerializableListItem, ISerializable, INotifyPropertyChanged
	{
        private PlanningPosition _targetPosition;
        private PlanningPosition _sourcePosition;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local so a subscriber detaching between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Целевая позиция ассоциации
        /// </summary>
        public PlanningPosition TargetPosition
        {
            get { return _targetPosition; }
            set
            {
                _targetPosition = value;
                OnPropertyChanged("TargetPosition");
            }
        }

        /// <summary>
        /// Исходная позиция ассоциации
        /// </summary>
        public PlanningPosition SourcePosition
        {
            get { return _sourcePosition; }
            set
            {
                _sourcePosition = value;
                OnPropertyChanged("SourcePosition");
                // IsEmpty and IsAssociation are computed from SourcePosition, so bound views need
                // these extra notifications to refresh.
                OnPropertyChanged("IsEmpty");
                OnPropertyChanged("IsAssociation");
            }
        }

        /// <summary>
        /// Пара является пустой, то есть неассоциированной исходной позицией
        /// </summary>
        public bool IsEmpty
        {
            // Only the source matters here, so a pair with a target but no source is still empty.
            get { return SourcePosition == null; }
        }

        /// <summary>
        /// Связана ли целевая и исходная позиции
        /// </summary>
        public bool IsAssociation
        {
            get
            {
                // A match needs equal RootId and equal SubstantiationCount. If both positions are
                // null, both sides compare null with null, so an empty pair with no target counts
                // as an association.
                return ((TargetPosition?.RootId == SourcePosition?.RootId) &&
                    (TargetPosition?.SubstantiationCount == SourcePosition?.SubstantiationCount));
            }
        }

        public PlanPositionPair()
		{
		}

        public PlanPositionPair(Stream stream)
        {
            Read(stream);
        }
		
		/// <summary>
        /// Записать данные в поток
        /// </summary>
        /// <param name="stream">Поток</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Each position is preceded by a boolean saying whether it is present, so a null
            // position writes only that flag.
            writer.Write(_targetPosition != null);
            _targetPosition?.Write(stream);
            writer.Write(_sourcePosition != null);
            _sourcePosition?.Write(stream);
        }

        /// <summary>
        /// Прочитать данные из потока
        /// </summary>
        /// <param name="stream">Поток</param>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The flags must be read in the same target-then-source order Write used. On a new
            // instance, a false flag leaves the field null.
            if (reader.ReadBoolean())
            {
                _targetPosition = new PlanningPosition(stream);
            }
            if (reader.ReadBoolean())
            {
                _sourcePosition = new PlanningPosition(stream);
            }
		}

        /// <summary>
        /// A new pair is returned rather than filling this one, so any instance can serve as a
        /// factory for list items.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PlanPositionPair(stream);
        }
    }
}
