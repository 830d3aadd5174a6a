using System;
using System.Data;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Ссылка на объект по Id (например, причина отклонения) с состоянием строки.
    /// В потоке: состояние, затем Id в форме Serializer.
    /// </summary>
    public class BaseIdDataClass<T> : BaseDataClass, ICloneable
    {
        public T Id { get; set; }

        /// <summary>
        /// Добавлена и ещё не сохранена.
        /// </summary>
        public bool IsNew
        {
            get { return RowState == DataRowState.Added; }
        }

        public bool IsDeleted => RowState == DataRowState.Deleted;

        public BaseIdDataClass()
        {
        }

        public BaseIdDataClass(T id)
        {
            Id = id;
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = (T)Serializer.Deserialize(stream);
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            Id = (T)Serializer.Deserialize(reader);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            Serializer.Serialize(Id, stream);
        }

        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            Serializer.Serialize(Id, writer);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
