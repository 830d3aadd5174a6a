/*
 * Bundles one checklist with its item rows, cross link, edit access, national project links,
 * investment program links, and the status codes open to the current role. The stream constructor
 * and Write share a strict order: status string, item count and items, CheckList, cross link, edit
 * access, then the two count-prefixed link collections. The Add and Delete methods remove links
 * that exist only in memory outright and mark stored ones as deleted. ApplyChanges then asks every
 * part to accept its changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CheckList
{
    /// <summary>
    /// Контроль год декомпозиции
    /// </summary>
    public class CheckListData : ISerializable
    {
        /// <summary>
        /// Write and the collection helpers share these fields, so counts and items for one stream
        /// go through the same writer or reader.
        /// </summary>
        BinaryWriter _writer;
        BinaryReader _reader;

        /// <summary>
        /// Коллекция кодов статусов, доступных для текущей роли
        /// </summary>
        public List<string> StatusByCustomerRoles { get; set; }

        /// <summary>
        /// Контроль год декомпозиции
        /// </summary>
        public Entities.CheckList.CheckList CheckList { get; set; }

        /// <summary>
        /// Список параметров декомпозиции
        /// </summary>
        public List<Entities.CheckList.CheckListItem> CheckListItems { get; set; }

        public CheckListCrossLink CheckListCrossLink { get; set; }
        public List<BaseCatalogLink> NationalProjects { get; set; }
        public List<BaseCatalogLink> InvestPrograms { get; set; }
        public CheckListEditAccess EditAccess { get; set; }

        /// <summary>
        /// Mirrors CheckList.Id and returns -1 when there is no CheckList. Setting a value equal to
        /// the current Id does nothing.
        /// </summary>
        public int Id
        {
            get { return CheckList?.Id ?? -1; }
            set
            {
                if (value != Id) ChangeId(value);
            }
        }

        /// <summary>
        /// Есть изменения
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // Checks the checklist and cross link first and returns early if either changed,
                // then scans the three collections. All five parts must be non-null.
                if (CheckList.IsChanged || CheckListCrossLink.IsChanged) 
                    return true;
                else
                {
                    return CheckListItems.Any(p => p.IsChanged) ||
                           InvestPrograms.Any(p => p.IsChanged) ||
                           NationalProjects.Any(p => p.IsChanged);
                }
            }
        }

        public CheckListData()
        {
            CheckList = new CheckList();
            StatusByCustomerRoles = new List<string>();
            CheckListItems = new List<CheckListItem>();
            CheckListCrossLink = new CheckListCrossLink();
            InvestPrograms = new List<BaseCatalogLink>();
            NationalProjects = new List<BaseCatalogLink>();
            EditAccess = new CheckListEditAccess();
        }

        public CheckListData(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // Statuses travel as one space-joined string and are lowercased on read, so "Draft
            // Sent" becomes ["draft", "sent"]. An empty string reads back as a list holding one
            // empty string.
            StatusByCustomerRoles = _reader.ReadString().ToLower().Split(' ').ToList();

            CheckListItems = CheckListItems ?? new List<CheckListItem>();
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each item reads itself directly from the stream, immediately after the count.
                CheckListItems.Add(new CheckListItem(stream));
            }
            CheckList = new Entities.CheckList.CheckList(stream);
            CheckListCrossLink = new CheckListCrossLink(stream);
            EditAccess = new CheckListEditAccess(stream);
            NationalProjects = GetCollectionFromStream<BaseCatalogLink>(stream);
            InvestPrograms = GetCollectionFromStream<BaseCatalogLink>(stream);
        }

        /// <summary>
        /// Сериализовать в поток
        /// </summary>
        /// <param name="stream">Поток сериализации</param>
        public void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Status codes must not contain spaces, because the reader splits the joined string on
            // spaces.
            _writer.Write(string.Join(" ", StatusByCustomerRoles));
            _writer.Write(CheckListItems.Count);


            foreach (CheckListItem chkItem in CheckListItems)
                chkItem.Write(stream);

            CheckList.Write(stream);
            CheckListCrossLink.Write(stream);
            EditAccess.Write(stream);
            SetCollectionToStream(NationalProjects, stream);
            SetCollectionToStream(InvestPrograms, stream);
        }

        /// <summary>
        /// While the checklist still has a negative id, the new id also becomes its root id and the
        /// edit access root id; otherwise only Id changes. A null id maps to -1.
        /// </summary>
        void ChangeId(int? newId)
        {
            if (CheckList.Id < 0)
            {
                CheckList.RootId = newId ?? -1;
                EditAccess.CheckListRootId = newId ?? -1;
            }           
            CheckList.Id = newId ?? -1;
        }

        public void ApplyChanges()
        {
            CheckList.ApplyChanges();
            CheckListCrossLink.ApplyChanges();
            EditAccess.ApplyChanges();

            foreach (var item in CheckListItems)
            {
                item.ApplyChanges();
            }

            foreach (var item in InvestPrograms)
            {
                item.ApplyChanges();
            }

            foreach (var item in NationalProjects)
            {
                item.ApplyChanges();
            }
        }

        public void ReplaceCheckListCrossLink(CheckListCrossLink newLink)
        {
            CheckListCrossLink = newLink;
        }

        public int CheckListItemNextId()
        {
            // New items take descending negative temporary ids. With ids 5, -1 and -3 the minimum
            // is -3, so the next id is -4; with no negative id the first is -1.
            return CheckListItems.Any(i => i.Id < 0) ? CheckListItems.Min(p => p.Id) - 1 : -1;
        }

        public void DeleteCheckListItem(int itemId)
        {
            // An item that exists only as new is dropped from the list. Any remaining item with
            // that id is marked deleted so the deletion can be stored.
            CheckListItems.RemoveAll(p => p.Id == itemId && p.IsNew);
            CheckListItems.FirstOrDefault(p => p.Id == itemId)?.Delete();
        }

        public void AddInvestProgram(int id)
        {
            // An id that is already present is not added again; its link gets SetUnchanged
            // instead, whatever state it is in, including deleted.
            BaseCatalogLink link = InvestPrograms.FirstOrDefault(p => p.Id == id);
            if (link != null)
            {
                link.SetUnchanged();
                return;
            }

            InvestPrograms.Add(new BaseCatalogLink(id));
        }
        public void AddInvestPrograms(List<object> investProgramsIds)
        {
            // Syncs the links to the given id list in three steps. New links missing from the list
            // are removed, stored links missing from it are marked deleted, then every id is added
            // or reset. Each element must be a boxed int, because both the Equals comparison and
            // the (int) cast rely on that type, and the cast throws for any other type.
            InvestPrograms.RemoveAll(p => p.IsNew && investProgramsIds.All(np => !Equals(np, p.Id)));

            foreach (var p in InvestPrograms.Where(p => !p.IsDeleted && investProgramsIds.All(np => !Equals(np, p.Id))))
                p.Delete();
            
            foreach (var item in investProgramsIds)
            {
                AddInvestProgram((int)item);
            }

        }
        public void DeleteInvestProgram(int id)
        {
            InvestPrograms.RemoveAll(p => p.Id == id && p.IsNew);
            InvestPrograms.FirstOrDefault(p => p.Id == id)?.Delete();
        }

        public void AddNationalProject(int id)
        {
            BaseCatalogLink link = NationalProjects.FirstOrDefault(p => p.Id == id);
            if (link != null)
            {
                link.SetUnchanged();
                return;
            }

            NationalProjects.Add(new BaseCatalogLink(id));
        }

        public void AddNationalProjects(List<object> nationalProjectIds)
        {
            // Same three-step sync as AddInvestPrograms, applied to national projects.
            NationalProjects.RemoveAll(p => p.IsNew && nationalProjectIds.All(np => !Equals(np, p.Id)));

            foreach (var p in NationalProjects.Where(p => !p.IsDeleted && nationalProjectIds.All(np => !Equals(np, p.Id))))
                p.Delete();
            
            foreach (var item in nationalProjectIds)
            {
                AddNationalProject((int)item);
            }
            
        }
        public void DeleteNationalProject(int id)
        {
            NationalProjects.RemoveAll(p => p.Id == id && p.IsNew);
            NationalProjects.FirstOrDefault(p => p.Id == id)?.Delete();
        }

        void SetCollectionToStream<T>(IList<T> collection, Stream stream)
            where T : ISerializableListItem
        {
            // Reuses the writer created by Write when one exists, so the count goes through the
            // same writer as the rest of the record.
            _writer = _writer ?? new BinaryWriter(stream);
            _writer.Write(collection.Count);
            foreach (var item in collection)
            {
                item.Write(stream);
            }
        }
        List<T> GetCollectionFromStream<T>(Stream stream)
            where T : ISerializableListItem, new()
        {
            _reader = _reader ?? new BinaryReader(stream);
            List<T> collection = new List<T>();
            // The item type needs a parameterless constructor; each item then reads its own fields
            // from the stream after the Int32 count.
            var count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                T item = new T();
                item.Read(stream);
                collection.Add(item);
            }
            return collection;
        }


    }
}
