/*
 * Models a folder node in the permission tree. A folder holds its own permission entries and its
 * child folders, and carries the same fields and edit state as an entry. AddPermission and
 * AddChildFolder set the parent reference before adding to a list. MovePermission and MoveFolder
 * first detach the item from its old parent and mark it Modified. HasChanges and
 * SetDeletedRecursive walk the tree depth first. Write emits a folder record, its entries and its
 * child count, then recurses into each child, and the stream constructor reads that same preorder
 * layout back using an explicit stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Admin
{
    [DataContract]
    public class PermissionsFolder : PermissionUnit, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Holds permission entries only. Subfolders are kept separately in _childFolders.
        /// </summary>
        [DataMember(Name="_permissionsList")]
        List<PermissionUnit> _permissionsList;
        [DataMember(Name="_childFolders")]
        List<PermissionsFolder> _childFolders;
       
        /// <summary>
        /// Folders pass an empty category to the base, so Write can store it like any other string.
        /// </summary>
        public PermissionsFolder(int id, string name, string description, string code, bool visible)
            : base(id, name, string.Empty, description, code, visible)
        {
            _permissionsList = new List<PermissionUnit>();
            _childFolders = new List<PermissionsFolder>();
        }

        /// <summary>
        /// The getter returns the live list, not a copy, and the private setter ignores its value.
        /// </summary>
        [DataMember(Name="ChildFolders")]
        public IEnumerable<PermissionsFolder> ChildFolders
        {
            get
            {
                return _childFolders;
            }
            private set
            {
            }
        }
        
        [DataMember(Name="Permissions")]
        public IEnumerable<PermissionUnit> Permissions
        {
            get
            {
                return _permissionsList;
            }
            private set
            {
            }
        }
        
        /// <summary>
        /// The path is built from Description, not Name, by recursing up to the root, which gives
        /// "/". For root → A (Description "Sales") → B ("East"), A yields "/" + "Sales/" and B
        /// yields "/Sales/East/".
        /// </summary>
        public string GetFullPath()
        {
            if (_parentFolder == null)
            {
                return "/";
            }
            else
            {
                return string.Format("{0}{1}/", _parentFolder.GetFullPath(), Description);
            }
        }

        /// <summary>
        /// This method does not detach the folder from an earlier parent and does not change its
        /// state; MoveFolder does the detaching first. Setting ParentFolder throws before the add
        /// if the folder is this one.
        /// </summary>
        public void AddChildFolder(PermissionsFolder folder)
        {
            folder.ParentFolder = this;
            _childFolders.Add(folder);
        }

        public void AddNewChildFolder(PermissionsFolder folder)
        {
            // The folder is marked Added before it is attached, so HasChanges on any ancestor
            // returns true afterwards.
            folder.State = UnitState.Added;
            AddChildFolder(folder);
        }

        internal void RemoveFolder(PermissionsFolder folder)
        {
            _childFolders.Remove(folder);
        }

        //Переносит директорию в новую родительскую директорию newParentFolder
        public void MoveFolder(PermissionsFolder newParentFolder)
        {
            // A root folder, one with no parent, is neither moved nor marked Modified.
            if (_parentFolder != null)
            {
                if (_state == UnitState.Unmodified)
                {
                    _state = UnitState.Modified;
                }

                // Removal comes first so the folder ends up in only one child list. AddChildFolder
                // then points ParentFolder at the new parent.
                _parentFolder.RemoveFolder(this);
                newParentFolder.AddChildFolder(this);
            }
        }
        
        /// <summary>
        /// Checks this folder's own state, then its direct entries, then recurses into the child
        /// folders, and stops at the first change. Entries are checked by state alone because they
        /// have no children.
        /// </summary>
        public bool HasChanges()
        {
            if (State != UnitState.Unmodified)
            {
                return true;
            }
            if (_permissionsList.Any(x => x.State != UnitState.Unmodified))
            {
                return true;
            }
            if (_childFolders.Any(x => x.HasChanges()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used while loading stored data. The entry keeps the Unmodified state unless the caller
        /// changes it, as ReadContent does right after this call.
        /// </summary>
        public PermissionUnit AddPermission(int id, string name, string category, string description, string code, bool visible)
        {
            PermissionUnit permission = new PermissionUnit(id, name, category, description, code, visible);
            permission.ParentFolder = this;
            _permissionsList.Add(permission);
            return permission;
        }

        public void AddPermission(PermissionUnit permission)
        {
            permission.ParentFolder = this;
            _permissionsList.Add(permission);
        }

        public PermissionUnit CreateNewPermission(string name, string category, string description, string code, bool visible)
        {
            // The entry is neither added to this folder nor given a parent. The caller must still
            // pass it to AddPermission.
            return new PermissionUnit(-1, name, category, description, code, visible) { State = UnitState.Added };
        }

        //Переносит разрешение permission в данную директорию
        internal void MovePermission(PermissionUnit permission)
        {
            // The entry must already have a parent, because it is removed from that parent's list
            // first. An Added entry keeps its state, while an Unmodified one becomes Modified.
            permission.ParentFolder.RemovePermission(permission);
            if (permission.State == UnitState.Unmodified)
            {
                permission.State = UnitState.Modified;
            }
            permission.ParentFolder = this;
            _permissionsList.Add(permission);
        }

        internal void RemovePermission(PermissionUnit permission)
        {
            _permissionsList.Remove(permission);
        }

        /// <summary>
        /// Orders only the direct child folders, by Description, using culture-sensitive string
        /// CompareTo. Entries and deeper folders are left in their order.
        /// </summary>
        public void Sort()
        {
            _childFolders.Sort(SortPermissionFolders);
        }

        private int SortPermissionFolders(PermissionsFolder x, PermissionsFolder y)
        {
            return x.Description.CompareTo(y.Description);
        }

        private int SortPermissions(PermissionUnit x, PermissionUnit y)
        {
            return x.ToString().CompareTo(y.ToString());
        }

        //Пометить все разрешения как удаленные
        public void SetDeletedRecursive()
        {
            // ToList takes a snapshot because SetDeleted on an Added entry removes that entry from
            // _permissionsList, and changing a list while enumerating it throws.
            foreach (PermissionUnit permission in _permissionsList.ToList())
            {
                permission.SetDeleted();
            }
            // The child folders are not marked Deleted themselves; only the entries inside them
            // are, at every depth.
            foreach (PermissionsFolder folder in _childFolders)
            {
                folder.SetDeletedRecursive();
            }
        }

        //Десериализация
        public PermissionsFolder(Stream stream)
        {
            // Both lists must exist before ReadContent runs, because ReadContent adds entries
            // through AddPermission.
            _permissionsList = new List<PermissionUnit>();
            _childFolders = new List<PermissionsFolder>();
            BinaryReader reader = new BinaryReader(stream);
            int rootChildCount = ReadContent(reader);
            // Each stack item pairs a folder with the number of its children still to be read.
            // Popping an item that has children left re-pushes it with one less, reads one child
            // and pushes that child on top, so the child's subtree is read before its next
            // sibling. Example: the root has 2 children and child1 has 1. Reading gives (root,1),
            // then child1 and (child1,0), then the grandchild and (gc,0). The zero counts are then
            // popped off until (root,1) reads child2.
            Stack<KeyValuePair<PermissionsFolder, int>> pending = new Stack<KeyValuePair<PermissionsFolder, int>>();
            pending.Push(new KeyValuePair<PermissionsFolder, int>(this, rootChildCount));
            while (pending.Count > 0)
            {
                KeyValuePair<PermissionsFolder, int> top = pending.Pop();
                if (top.Value <= 0)
                {
                    continue;
                }
                pending.Push(new KeyValuePair<PermissionsFolder, int>(top.Key, top.Value - 1));
                PermissionsFolder childFolder = new PermissionsFolder(0, null, null, null, false);
                int grandChildCount = childFolder.ReadContent(reader);
                // AddChildFolder sets the parent but keeps the state read from the stream.
                top.Key.AddChildFolder(childFolder);
                pending.Push(new KeyValuePair<PermissionsFolder, int>(childFolder, grandChildCount));
            }
        }

        //Читает данные директории и ее разрешений, возвращает число дочерних директорий
        private int ReadContent(BinaryReader reader)
        {
            // The order must match Write exactly. It is id, name, category, description, state as
            // an Int32, a flag followed by the code only when the flag is true, and visible. Then
            // comes the entry count with one record per entry in the same layout, and finally the
            // child-folder count.
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _category = reader.ReadString();
            _description = reader.ReadString();
            _state = (UnitState)reader.ReadInt32();
            _code = null;
            if (reader.ReadBoolean()) //код не нулевой
            {
                _code = reader.ReadString();
            }
            _visible = reader.ReadBoolean();
            int count = 0;
            // A zero or negative count reads no entries, because the loop does not run.
            int unitsCount = reader.ReadInt32();
            while (count < unitsCount)
            {
                int unitId = reader.ReadInt32();
                string unitName = reader.ReadString();
                string unitCat = reader.ReadString();
                string unitDescr = reader.ReadString();
                int unitState = reader.ReadInt32();
                string unitCode = null;
                if (reader.ReadBoolean()) //код не нулевой
                {
                    unitCode = reader.ReadString();
                }
                bool unitVisible = reader.ReadBoolean();
                PermissionUnit unit = AddPermission(unitId, unitName, unitCat, unitDescr, unitCode, unitVisible);
                // The state is set after AddPermission because that method creates entries as
                // Unmodified.
                unit.State = (UnitState)unitState;
                count++;
            }
            // The child count is returned rather than acted on here, so the stack loop in the
            // constructor reads the children.
            return reader.ReadInt32();
        }

        //Сериализация
        public void Write(Stream stream)
        {
            // Strings go through BinaryWriter.Write(string), which writes a length prefix and
            // throws on null, so name, category and description must be non-null. The code is
            // guarded by its flag.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_name);
            writer.Write(_category);
            writer.Write(_description);
            writer.Write((int)_state);
            writer.Write(_code != null); //true, если код не нулевой
            if (_code != null)
            {
                writer.Write(_code);
            }
            writer.Write(_visible);
            writer.Write(_permissionsList.Count);
            foreach(PermissionUnit unit in _permissionsList)
            {
                writer.Write(unit.Id);
                writer.Write(unit.Name);
                writer.Write(unit.Category);
                writer.Write(unit.Description);
                writer.Write((int)unit.State);
                writer.Write(unit.Code != null); //true, если код не нулевой
                if (unit.Code != null)
                {
                    writer.Write(unit.Code);
                }
                writer.Write(unit.Visible);
            }
            // Children follow all of this folder's entries, and each child is written in full
            // before the next one. This gives the preorder layout that the stream constructor
            // expects.
            writer.Write(_childFolders.Count);
            foreach (PermissionsFolder childFolder in _childFolders)
            {
                // Each child opens its own BinaryWriter over the same stream, so the records land
                // one after another.
                childFolder.Write(stream);
            }
        }

        /// <summary>
        /// Unlike an entry's ToString, this shows only the description and, if present, the code,
        /// for example "Sales (S1)".
        /// </summary>
        public override string ToString()
        {
            return _description + ((!string.IsNullOrWhiteSpace(Code)) ? " (" + Code + ")" : "");
        }
    }
}
