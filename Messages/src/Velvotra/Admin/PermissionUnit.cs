/*
 * Holds one permission entry in a tree of folders and records what has been done to it, so a
 * caller can later tell which entries were added, changed or removed. The folder type derives from
 * this class and owns the lists. An entry keeps only a reference to its parent folder, and the
 * folder methods set that reference through the internal ParentFolder setter. Deleting or moving
 * an entry calls back into the parent or target folder, which keeps the parent reference and the
 * folder's list in step. Both the fields and the properties are data contract members, each under
 * its own name.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Velvotra.Admin
{
    [DataContract]
    public class PermissionUnit
    {
        //Состояние, показывает, что было сделано с разрешением
        public enum UnitState
        {
            /// <summary>
            /// The folder's binary Write stores these numbers as an Int32, and ReadContent casts
            /// them back, so renumbering the values changes the meaning of stored data.
            /// </summary>
            Unmodified = 0,
            Added = 1,
            Modified = 2,
            Deleted = 3
        }

        [DataMember(Name="_id")]
        protected int _id;
        [DataMember(Name="_name")]
        protected string _name;
        [DataMember(Name="_category")]
        protected string _category;
        [DataMember(Name="_description")]
        protected string _description;
        [DataMember(Name="_code")]
        protected string _code;
        [DataMember(Name="_visible")]
        protected bool _visible;
        [DataMember(Name="_parentFolder")]
        protected PermissionsFolder _parentFolder;
        /// <summary>
        /// The field and the State property are both data members, under different names. The field
        /// is public while the State setter is internal.
        /// </summary>
        [DataMember(Name="_state")]
        public UnitState _state;

        /// <summary>
        /// The folder's stream constructor uses this constructor implicitly. It leaves id 0, state
        /// Unmodified and no parent until ReadContent fills the fields.
        /// </summary>
        internal PermissionUnit()
        {
        }
        
        /// <summary>
        /// The new entry is Unmodified and has no parent. AddPermission sets the parent, and
        /// CreateNewPermission sets State to Added.
        /// </summary>
        internal PermissionUnit(int id, string name, string category, string description, string code, bool visible)
        {
            _id = id;
            _name = name;
            _category = category;
            _description = description;
            _code = code;
            _visible = visible;
        }

        [DataMember(Name="Id")]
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

        [DataMember(Name="Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        [DataMember(Name="Category")]
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        [DataMember(Name="Description")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        [DataMember(Name="Code")]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        [DataMember(Name="Visible")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        [DataMember(Name="ParentFolder")]
        public PermissionsFolder ParentFolder
        {
            get
            {
                return _parentFolder;
            }
            internal set
            {
                // The check compares references, so it only stops a folder from being set as its
                // own parent.
                if (value == this)
                {
                    throw new ApplicationException("директория разрешения не может ссылаться сама на себя");
                }
                _parentFolder = value;
            }
        }

        [DataMember(Name="State")]
        public UnitState State
        {
            get
            {
                return _state;
            }
            internal set
            {
                _state = value;
            }
        }

        /// <summary>
        /// Added and Deleted entries keep their state. An added entry that is then edited still
        /// counts as added, and a deleted one is not brought back.
        /// </summary>
        public void SetChanged()
        {
            if (_state == UnitState.Unmodified)
            {
                _state = UnitState.Modified;
            }
        }

        public void SetDeleted()
        {
            // An entry that exists only in memory is detached from its folder instead of being
            // marked, and its state stays Added. Such an entry must already be in a folder here,
            // because _parentFolder is dereferenced.
            if (_state == UnitState.Added)
            {
                _parentFolder.RemovePermission(this);
                _parentFolder = null;
            }
            // Stored entries stay in their folder's list, marked Deleted so the removal can be
            // written out. An entry that is already Deleted is left as it is.
            if ((_state == UnitState.Modified) || (_state == UnitState.Unmodified))
            {
                _state = UnitState.Deleted;
            }
        }

        /// <summary>
        /// The target folder removes the entry from its current parent, marks it Modified if it was
        /// Unmodified, and appends it to its own list.
        /// </summary>
        public void MoveTo(PermissionsFolder folder)
        {
            folder.MovePermission(this);
        }

        /// <summary>
        /// With Description "Print", Category "Reports", Name "View" and Code "R1", this returns
        /// "Print (Reports@View) (R1)". A blank description and a blank code give just
        /// "(Reports@View)".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Description))
            {
                builder.Append(Description + " ");
            }
            builder.AppendFormat("({0}@{1})", Category, Name);
            if (!string.IsNullOrWhiteSpace(Code))
            {
                builder.AppendFormat(" ({0})", Code);
            }
            return builder.ToString();
        }
    }
}
