/*
 * Bundles a purchase template with its positions, preference links and Order_Head entries, so they
 * are serialized and change-tracked as one unit. In the stream, the template record comes first,
 * followed by the three collections in a fixed order that the reading constructor and Write both
 * keep. IsChanged and ApplyChanges fan out over the template and every list item. Positions are
 * kept sorted and numbered: new ones get negative ids below any existing id, and each add or
 * delete re-sorts and renumbers them. Preferences are keyed by PreferenceId, with unsaved links
 * dropped outright and saved ones only marked deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    public class PurchaseTemplateData : BaseDataClass
    {
        /// <summary>
        /// Шаблон закупки
        /// </summary>
        public PurchaseTemplate Template { get; set; }

        /// <summary>
        /// Идентификатор шаблона закупки
        /// </summary>
        public int Id {
            // Without a template the id reads as -1, and writes are dropped.
            get { return (Template != null) ? Template.Id : -1; }
            set {
                if (Template != null)
                    Template.Id = value;
            }
        }

        public override bool IsChanged {
            get {
                // True as soon as the template or any single item in the three lists reports a
                // change.
                if (Template.IsChanged 
                    || Positions.Any(p => p.IsChanged)
                    || Preferences.Any(p => p.IsChanged)
                    || Order_Head.Any(p => p.IsChanged))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Номенклатурные позиции
        /// </summary>
        public List<Position> Positions { get; set; }

        /// <summary>
        /// Список преференций
        /// </summary>
        public List<PreferenceCrossLink> Preferences { get; set; }

        public List<Uniform_Head> Order_Head { get; set; }

        /// <summary>
        /// Конструктор для нового шаблона
        /// </summary>
        public PurchaseTemplateData()
            : base()
        {
            Template = new PurchaseTemplate();
            Positions = new List<Position>();
            Preferences = new List<PreferenceCrossLink>();
            Order_Head = new List<Uniform_Head>();
        }
        
        /// <summary>
        /// Конструктор для чтения объекта из потока
        /// </summary>
        /// <param name="stream"></param>
        public PurchaseTemplateData(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // The template reads its own part of the shared stream first, and the collections must
            // follow in the same order Write uses.
            Template = new PurchaseTemplate(stream);
            Positions = GetCollectionFromStream<Position>(stream);
            Preferences = GetCollectionFromStream<PreferenceCrossLink>(stream);
            Order_Head = GetCollectionFromStream<Uniform_Head>(stream);
        }

        #region Override
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Template.Write(stream);

            SetCollectionToStream<Position>(Positions, stream);
            SetCollectionToStream<PreferenceCrossLink>(Preferences, stream);
            SetCollectionToStream<Uniform_Head>(Order_Head, stream);
        }

        public override void ApplyChanges()
        {
            // Cascades to the template and to every list item; nothing is filtered, so items
            // marked deleted are included.
            Template.ApplyChanges();
            foreach (var item in Positions)
            {
                item.ApplyChanges();
            }

            foreach (var item in Preferences)
            {
                item.ApplyChanges();
            }

            foreach (var item in Order_Head)
            {
                item.ApplyChanges();
            }
        }
        #endregion
        /// <summary>
        /// Создниет новую позицию с правильным порядковым номером
        /// </summary>
        /// <returns></returns>
        public Position GetNewPosition()
        {
            // The next id is one below the smallest current id but never above -1: ids {3, -2}
            // give -3, ids {3, 5} give -1, and an empty list gives -1. The position is not added
            // to the list here.
            return new Position
            {
                Id = Positions.Any()
                    ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                    : -1
            };
        }

        /// <summary>
        /// Добавление номенклатурной позиции
        /// </summary>
        /// <param name="position"></param>
        public void AddPosition(Position position)
        {
            // Adding through this method re-sorts and renumbers the list at once.
            position.New();
            Positions.Add(position);

            SortPosition();
        }
        
        /// <summary>
        /// Удаление позиции
        /// </summary>
        /// <param name="id"></param>
        public void DetelePosition(int id)
        {
            // A matching position that is still new is removed from the list, since it was never
            // stored; only when nothing was removed is the first match marked deleted, which keeps
            // it in the list for the save. An unknown id changes nothing but still triggers the
            // re-sort.
            if (Positions.RemoveAll(p => p.Id == id && p.IsNew)== 0)            
                Positions.FirstOrDefault(p => p.Id == id)?.Delete();
                
            SortPosition();
        }

        /// <summary>
        /// Получить копию позиции
        /// </summary>
        /// <param name="positionId">Идентификатор позиции</param>
        /// <returns></returns>
        public Position GetCopyPosition(int positionId)
        {
           // Returns null when no position has this id; otherwise the copy gets the same next
           // negative id that GetNewPosition would give and is not added to the list.
           return Positions.FirstOrDefault(p => p.Id == positionId)?.GetCopy(
                Positions.Any()
                    ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                    : -1
                );
        }

        /// <summary>
        /// Сортировка номенклатурных позиций
        /// </summary>
        private void SortPosition()
        {
            // Numbering skips positions marked deleted, so the rest are numbered 1..n in sorted
            // order while deleted rows keep their old Number.
            Positions.Sort(ComparePosition);
            var number = 0;
            foreach (var item in Positions.Where(p=> !p.IsDeleted))
                item.Number = ++number;
        }

        /// <summary>
        /// Сравнивание двух объектов
        /// </summary>
        /// <returns></returns>
        private static int ComparePosition(Position x, Position y)
        {
            var compare = CompareId(x.Id, y.Id);

            return compare;
        }

        /// <summary>
        /// Сравнивание двух идентификаторов позиций
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int CompareId(int a, int b)
        {
            // Saved positive ids come first in ascending order, then negative ids from -1
            // downward, which is the order they were created in: {3, -2, 1, -1} sorts to 1, 3, -1,
            // -2.
            if (a == b) return 0;
            if (a > 0 && b > 0) return a.CompareTo(b);
            if (a < 0 && b < 0) return -a.CompareTo(b);
            if (a > 0) return -1;
            return 1;
        }

        /// <summary>
        /// Удаление преференции
        /// </summary>
        /// <param name="preferenceId"></param>
        public void DeletePreference(int preferenceId)
        {
            // Unsaved links with this id are removed outright; then the first remaining live link
            // with it is marked deleted, so a saved link stays in the list for the save.
            Preferences.RemoveAll(p => p.IsNew && p.PreferenceId == preferenceId);

            Preferences.FirstOrDefault(p => !p.IsDeleted && p.PreferenceId == preferenceId)?.Delete();
        }

        /// <summary>
        /// Добавление преференции
        /// </summary>
        /// <param name="preferenceId"></param>
        /// <returns></returns>
        public PreferenceCrossLink AddPreference(int? preferenceId)
        {
            if (!preferenceId.HasValue) return null;

            // The lookup also matches deleted links, so re-adding one revives it through SetModify
            // instead of creating a duplicate; a live match is returned unchanged.
            var preference = Preferences.FirstOrDefault(p => p.PreferenceId == preferenceId);
            if (preference == null)
            {
                preference = new PreferenceCrossLink
                {
                    RowState = DataRowState.Added,
                    PreferenceId = preferenceId ?? -1
                };
                Preferences.Add(preference);
            }
            else if (preference.IsDeleted)
            {
                preference.SetModify();
            }

            return preference;
        }
    }
}
