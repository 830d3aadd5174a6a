/*
 * Carries one catalog entry (id, parent id, name and code) through either data-contract
 * serialization or a fixed binary layout. The stream constructor reads the four values in exactly
 * the order Write puts them down, so the two must change together.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Узел каталога.
    /// </summary>
    [DataContract]
    public class CatalogNode: Velvotra.Serialization.ISerializable
    {
        #region Fields
        /// <summary>
        /// The data-contract members sit on the backing fields, so deserialization can restore the
        /// values even though the public properties have no working setter.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id;

        [DataMember(Name = "_parentId")]
        private int _parentId;

        [DataMember(Name = "_name")]
        private string _name;

        [DataMember(Name = "_code")]
        private string _code;
        #endregion
        #region Properties
        /// <summary>
        /// Id.
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get { return this._id; }
            // The setter discards its value. It exists only so the property can also be a
            // data-contract member; the stored value comes back through the _id field member.
            private set { }
        }

        /// <summary>
        /// Parent Id.
        /// </summary>
        [DataMember(Name = "ParentId")]
        public int ParentId
        {
            get { return this._parentId; }
            private set { }
        }

        /// <summary>
        /// Name.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return this._name; }
            private set { }
        }

        /// <summary>
        /// Code.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get { return this._code; }
            private set { }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="parrentId">Parent Id.</param>
        /// <param name="name">Name.</param>
        /// <param name="code">Code.</param>
        public CatalogNode(int id, int parrentId, string name, string code)
        {
            this._id = id;
            this._parentId = parrentId;
            this._name = name;
            this._code = code;
        }
        #endregion
        #region VelvotraSerialization
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">Stream whith data.</param>
        public CatalogNode(Stream stream)
        {
            // The layout is two 32-bit integers followed by two length-prefixed strings. A stream
            // that ends early makes BinaryReader throw EndOfStreamException.
            BinaryReader br = new BinaryReader(stream);
            this._id = br.ReadInt32();
            this._parentId = br.ReadInt32();
            this._name = br.ReadString();
            this._code = br.ReadString();            
        }
        /// <summary>
        /// Write data into stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        public void Write(Stream stream)
        {
            // The writer is not disposed, because disposing it would close the caller's stream.
            // Name and Code must not be null, since BinaryWriter.Write(string) throws on null.
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(this._id);
            bw.Write(this._parentId);
            bw.Write(this._name);
            bw.Write(this._code);   
        }
        #endregion
    }
}
