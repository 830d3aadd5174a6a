/*
 * Collects the orders, lots and positions the user has selected on the source side and checks
 * whether they can be dropped on one chosen target: a competition collection, a competition, a lot
 * or a position. It then moves or copies them by converting each source object into its
 * competition counterpart. SetDragLists fills the three drag lists from the selection flags, and a
 * SetTarget overload records the target and a row index. StartDrag and the AllowDrag, To* and
 * message properties judge that pair, and the Move or Copy methods act on it. Refilling the lists
 * or changing the target raises PropertyChanged for the derived flags, so bound UI refreshes.
 * Static helpers build counted noun phrases and map competitions, lots and positions to and from
 * DataTable rows and a serializable position.
 */
namespace Velvotra.Common.WPF.CompatitionFormation
{
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Text;

    //Механика перетаскивания и изменения состояния Торгов
    public class Helper : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only through OnPropertyChanged, which TargetOrSourceChanged calls for the derived
        /// properties TargetMessage, AllowDrag, ToCompetitionCollection, ToCompetition and ToLot.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        //перетаскиваемые объекты - списки
        public List<Order> Orders = new List<Order>();
        /// <summary>
        /// Items are kept at the highest selected level: SetDragLists puts a selected order whole
        /// into Orders and skips its lots, and puts a selected lot into Lots and skips its
        /// positions. Through that path one source object never appears in two lists.
        /// </summary>
        public List<LotOrder> Lots = new List<LotOrder>();
        public List<PositionOrder> Positions = new List<PositionOrder>();

        //сведение всех перетаскиваемых объектов в один список позиций
        public void CreateSinglePositionList()
        {
            // Flattens the drag content to positions only: positions of dragged lots come first,
            // then positions of every lot inside the dragged orders, and Lots and Orders are
            // emptied afterwards. No PropertyChanged is raised, so bound flags stay stale until
            // the next SetTarget or SetDragLists call.
            foreach (var lot in Lots)
                Positions.AddRange(lot.Positions);
            
            Lots.Clear();

            foreach (var pos in Orders.SelectMany(order => order.Lots).ToList())
                Positions.AddRange(pos.Positions);

            Orders.Clear();
        }

        public void CreateSingleLotList()
        {
            // Appends the lots of each dragged order after any lots already in Lots, then empties
            // Orders; positions are left alone. It iterates a ToList copy of Orders and, like the
            // position variant, raises no notifications.
            foreach (var order in Orders.ToList())
                Lots.AddRange(order.Lots);

            Orders.Clear();
        }

        public void Clear()
        {
            // ClearTarget runs first, so its PropertyChanged notifications fire while the three
            // lists still hold their items.
            ClearTarget();
            Orders.Clear();
            Lots.Clear();
            Positions.Clear();
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // When called without an argument the name is null, which WPF bindings treat as every
            // property having changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // целевой объект для перетаскивания
        public CompetitionCollection CompetitionCollection { get; set; }
        /// <summary>
        /// Drop target: SetTarget and ClearTarget keep at most one of CompetitionCollection,
        /// Competition, Lot and Position non-null. The setters are public and do not enforce this
        /// themselves.
        /// </summary>
        public Competition Competition { set; get; }
        public LotComp Lot { set; get; }
        public PositionComp Position { get; set; }
        /// <summary>
        /// Row handle passed to SetTarget. MovePositions and MoveLots use it as the insertion
        /// index, MoveCompetitions does not, and ClearTarget leaves it unchanged.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Number of non-empty drag lists, from 0 to 3. The drop rules require exactly 1, meaning
        /// one kind of object is dragged. ToCompetitionCollection further needs that kind to be
        /// orders, ToCompetition needs it to be orders or lots, and ToLot accepts any single kind.
        /// </summary>
        private int _notEmptyListsCount
        {
            get
            {
                return (Positions.Count > 0 ? 1 : 0) + (Lots.Count > 0 ? 1 : 0) + (Orders.Count > 0 ? 1 : 0);

            }
        }

        /// <summary>
        /// (перенос только заявок) можно в торги
        /// </summary>
        public bool ToCompetitionCollection => _notEmptyListsCount == 1 && Orders.Count > 0;
        /// <summary>
        /// (перенос только лотов) или(или заявки списком) можно в торги
        /// </summary>
        public bool ToCompetition => _notEmptyListsCount == 1 && Positions.Count == 0;
        /// <summary>
        /// позиции можно только в лот, или заявки (списком)
        /// </summary>
        public bool ToLot => _notEmptyListsCount == 1;

        /// <summary>
        /// cписок не пустой
        /// </summary>
        public bool AllowDrag
        {
            // True only when one kind is dragged and the current target accepts it: a competition
            // collection takes orders, a competition takes orders or lots, and a lot takes any
            // kind. A Position target or no target gives false. E.g. two lots over a competition:
            // one non-empty list and Lots.Count 2, so the second check returns true.
            get
            {
                if (_notEmptyListsCount == 1)
                {
                    if (CompetitionCollection != null && Orders.Count > 0)
                        return true;

                    if (Competition != null && (Orders.Count > 0 || Lots.Count > 0))
                        return true;

                    if (Lot != null)
                        return true;
                }
                return false;
            }
        }

        // перетаскиваемый объект
        public string DragFirstObjectType
        {
            get
            {
                // Lists are checked in the order orders, lots, positions, and the phrase for the
                // first non-empty one is returned. The text names a single item whatever the real
                // count, and empty lists give an empty string.
                if (Orders.Count > 0)
                    return $"Перенести 1 заявку";

                if (Lots.Count > 0)
                    return $"Перенести 1 лот";

                if (Positions.Count > 0)
                    return $"Перенести 1 позицию";

                return string.Empty;
            }
        }
        //общее сообщение в несколько строк о перетаскиваемых объектах 
        public string DragMessagMultipleRows
        {
            get
            {
                // prefixLength marks where the counts begin, so a comma is added only once
                // something already follows the prefix. E.g. 2 orders and 5 positions give the
                // prefix, 2 with cases[1], a comma, then 5 with cases[2]. With nothing dragged,
                // only the prefix is returned.
                StringBuilder strSource = new StringBuilder("Выбрано: ");
                int prefixLength = strSource.Length;
                if (Orders.Count > 0)
                    strSource.AppendFormat(GetNumEnding(Orders.Count, OrderCasesNominative));

                if (Lots.Count > 0)
                {
                    if (strSource.Length > prefixLength)
                        strSource.Append(", ");

                    strSource.Append(GetNumEnding(Lots.Count, LotCasesNominative));
                }

                if (Positions.Count > 0)
                {
                    if (strSource.Length > prefixLength)
                        strSource.Append(", ");

                    strSource.Append(GetNumEnding(Positions.Count, PositionCasesNominative));
                }

                return strSource.ToString();
            }
        }

        //общее сообщение в одну строку об объекте перетаскивания
        public string DragMessagOneRow
        {
            get
            {
                // Names only the first item of the first non-empty list, in the order orders,
                // lots, positions. Any other items and kinds go unmentioned.
                if (Orders.Count > 0)
                    return $"Выбраны торги: \"{Orders[0].Name}\"";

                if (Lots.Count > 0)
                    return $"Выбран лот: \"{Lots[0].Name}\"";

                if (Positions.Count > 0)
                    return $"Выбрана позиция: \"{Positions[0].Name}\"";

                return string.Empty;
            }
        }
        //если список данных перетаскивания не пуст - 
        //имя первого элемента списка 
        public string FirstDraggingObjectName
        {
            get
            {
                // Uses the same priority as DragMessagOneRow but returns the bare Name.
                if (Orders.Count > 0)
                    return Orders[0].Name;

                if (Lots.Count > 0)
                    return Lots[0].Name;

                if (Positions.Count > 0)
                    return Positions[0].Name;

                return string.Empty;
            }
        }
        //количество всех перетаскиваемых объектов
        public int Count => Orders.Count + Lots.Count + Positions.Count;
        //сообщение о том что будет происходить с данными при перетаскивании
        public string TargetMessage
        {
            get
            {
                //создадим конечное сообщение
                if (AllowDrag)
                {
                    if (CompetitionCollection != null)
                    {
                        int count = 1;
                        return $"Будут созданы: {GetNumEnding(count, CompetitionCasesNominative)}";
                    }

                    if (Competition != null)
                    {
                       int count =  LotInDragList;
                        return $"Будет перенесено: {GetNumEnding(count, LotCasesAccusative)}";
                    }

                    if (Lot != null)
                    {
                        int count = PosInDragList;
                        return $"Будет перенесено: {GetNumEnding(count, PositionCasesAccusative)}";
                    }
                }
                //иначе
                else
                {
                    // Explains a refusal, most specific case first. An empty selection also fails
                    // the exactly-one test and gets this first message. Lots over a collection and
                    // positions over a collection or competition follow. Other refusals, such as a
                    // Position target or no target, fall through to the generic text at the end.
                    if (_notEmptyListsCount != 1)
                        return "Нельзя переносить разнородное содержимое";

                    if (Lots.Count != 0 && CompetitionCollection != null)
                        return "Лоты не могут быть преобразованы в торги.\nВыберите существующие торги";

                    if (Positions.Count != 0)
                    {
                        if (CompetitionCollection != null)
                            return "Позиции не могут быть преобразованы в торги.\nВыберите существующий лот";

                        if (Competition != null)
                            return "Позиции не могут быть преобразованы в лот.\nВыберите существующий лот";
                    }
                }
                return "Перенос невозможен";
            }
        }

        /// <summary>
        /// StartDrag clears this first and fills it with the reason for the first failed check.
        /// </summary>
        public string ErrorMessage { get; set; }

        //число с нужным окончанием слова для сообщений
        public static string GetNumEnding(int num, string[] cases)
        {
            // Picks a plural form from cases: index 0 for numbers ending in 1, index 1 for endings
            // 2 to 4, and index 2 otherwise. Any number whose last two digits are 11 to 20 always
            // takes index 2. E.g. 21 gives remainder 21, which is not under 21, and last digit 1,
            // so cases[0]; 112 gives 12, so cases[2]; 0 gives cases[2]. The array needs at least
            // three items.
            if (10 < num % 100 && num % 100 < 21)
                return $"{num} {cases[2]}";

            int count = num % 10;

            if (count == 1)
                return $"{num} {cases[0]}";

            if (count < 5 && count > 1)
                return $"{num} {cases[1]}";

            return $"{num} {cases[2]}";
        }

        //Сколько позиций перетаскивается в заявках
        public int PosInOrderCount => Orders.Sum(order => order.Lots.Sum(lot => lot.PosCount));
        //В лотах
        public int PosInLotCount => Lots.Sum(lot => lot.PosCount);

        //заполнить списки объектов
        public void SetDragLists(OrderCollection orders)
        {
            // Rebuilds all three lists from scratch, so earlier drag content is dropped even when
            // orders is null. Selection is taken at the highest selected level. A selected order
            // is added whole, and continue skips its lots. Within an unselected order, a selected
            // lot is added whole and its positions are skipped. Otherwise only the selected
            // positions are collected.
            Orders.Clear();
            Lots.Clear();
            Positions.Clear();

            if (orders != null)
            {
                foreach (Order order in orders)
                {
                    if (order.IsSelected)
                    {
                        Orders.Add(order);
                        continue;
                    }

                    foreach (var lot in order.Lots)
                    {
                        if (lot.IsSelected)
                        {
                            Lots.Add(lot);
                            continue;
                        }

                        Positions.AddRange(lot.Positions.Where(position => position.IsSelected));
                    }
                }
            }
            // Refreshes the bound flags and target message that depend on the new lists.
            TargetOrSourceChanged();
        }
        //проверим список перетаскиваемых объектов
        public bool StartDrag()
        {
            // Validates in a fixed order and stops at the first failure, leaving its reason in
            // ErrorMessage; a true result leaves ErrorMessage empty. The checks are mixed kinds,
            // nothing chosen, changed or already moved sources, and then fit with the current
            // target.
            ErrorMessage = string.Empty;

            int oCount = Orders.Count,
            lCount = Lots.Count,
            pCount = Positions.Count;

            //в списке перетаскиваемых объектов должен быть один тип объектов одновременно
            int notEmptyListsCount = (oCount > 0 ? 1 : 0) + (lCount > 0 ? 1 : 0) + (pCount > 0 ? 1 : 0);

            if (notEmptyListsCount > 1)
            {
                // Builds a list of the clashing kinds: the first kind present gets the capitalised
                // word, lots after it get a comma joiner, and positions after anything get the
                // "and" joiner.
                StringBuilder strSource = new StringBuilder();

                if (oCount > 0)
                    strSource.Append("Торги");

                if (lCount > 0)
                    strSource.Append(strSource.Length == 0 ? "Лоты" : ", лоты");
                if (pCount > 0)
                    strSource.Append(strSource.Length == 0 ? "Позиции" : " и позиции");
                strSource.Append(" не могут быть перенесены одновременно.");

                ErrorMessage = strSource.ToString();
                return false;
            }

            if (notEmptyListsCount == 0)
            {
                ErrorMessage = "Не выбраны торги, лоты или позиции для переноса";
                return false;
            }

            #region Источник не может быть заблокированным и/или измененым

            // The Move methods set IsDeleted on the source objects, so the deleted checks refuse
            // anything already moved once. Changed orders and lots are refused before that;
            // positions are not checked for changes.
            if (Orders.Any(order => order.IsChanged))
            {
                ErrorMessage = "Изменённые торги не могут быть перенесены.";
                return false;
            }

            if (Lots.Any(lot => lot.IsChanged))
            {
                ErrorMessage = "Изменённые лоты не могут быть перенесены.";
                return false;
            }

            if (Orders.Any(order => order.IsDeleted))
            {
                ErrorMessage = "Торги не могут быть перенесены повторно.";
                return false;
            }

            if (Lots.Any(lot => lot.IsDeleted))
            {
                ErrorMessage = "Лоты не могут быть перенесены повторно.";
                return false;
            }

            if (Positions.Any(pos => pos.IsDeleted))
            {
                ErrorMessage = "Позиции не могут быть перенесены повторно.";
                return false;
            }

            #endregion

            // A position row is never a valid drop target; only the wording changes with what is
            // dragged.
            if (Position != null)
            {
                if (Positions.Count > 0)
                    ErrorMessage = "Пожалуйста, укажите лот  торгов для переноса выбранных позиций.";
                else if (Lots.Count > 0)
                    ErrorMessage = "Пожалуйста, укажите торги или лот торгов для переноса выбранных лотов.";
                else
                    ErrorMessage = "Пожалуйста, укажите торги(лот) торгов для переноса лотов(позиций) выбранных заявок.";

                return false;
            }

            // A collection target accepts orders only, because only orders are turned into new
            // competitions.
            if (CompetitionCollection != null)
            {
                if (Positions.Count > 0)
                {
                    ErrorMessage = "Ошибка переноса позиций. Позиции не могут быть преобразованы в торги.\nВыберите существующий лот";
                    return false;
                }
                if (Lots.Count > 0)
                {
                    ErrorMessage = "Ошибка переноса лотов. Лоты не могут быть преобразованы в торги.\nВыберите существующие торги";
                    return false;
                }
                return true;
            }

            // A competition target refuses positions, while orders and lots pass. A lot target and
            // no target at all both fall through to true, so a true result does not by itself mean
            // a target is set.
            if (Competition != null)
            {
                if (Positions.Count > 0)
                {
                    ErrorMessage = "Ошибка переноса позиций. Позиции не могут быть преобразованы в лот.\nВыберите существующий лот";
                    return false;
                }

            }

            return true;
        }

        //перемещение объектов
        public void MovePositions()
        {
            // Requires a Lot target, since Move reads its ParentComp and PosCount. Every position
            // uses the same Index.
            foreach (PositionOrder pos in Positions)
                Move(pos, Lot, Index);
        }
        public void MoveLots()
        {
            // Requires a Competition target. Each lot is numbered from the target's highest lot
            // number at the time it is added.
            foreach (LotOrder lot in Lots)
                Move(lot, Competition, Index);
        }
        public void MoveCompetitions()
        {
            // No index is passed, so the default 0 is used and each order goes through
            // collection.Insert at position 0 rather than at Index.
            foreach (Order order in Orders)
                Move(order, CompetitionCollection);
        }

        //перемещение объекта
        private void Move(PositionOrder position, LotComp lot, int index = 0)
        {
            // A position with no parent lot, or whose lot has no parent order, is skipped
            // silently. Otherwise the source lot and order record the target, the source position
            // is marked deleted so StartDrag refuses it later, and a converted copy is placed in
            // the target lot.
            LotOrder positionlot = position.Parent;
            if (positionlot == null) return;
            Order order = positionlot.ParentOrder;
            if (order == null) return;

            positionlot.Target = lot;
            order.TargetCompetition = lot.ParentComp;
            position.IsDeleted = true;

            var newposition = CovertToCompPosition(position);
            // Indexes outside 0..PosCount append at the end, and indexes inside that range go to
            // InsertPosition. E.g. with 4 positions, index 7 or -1 appends, while index 2 inserts.
            if (index < 0 || index > lot.PosCount)
            {
                lot.AddPosition(newposition);
                return;
            }

            lot.InsertPosition(index, newposition);
        }
        private void Move(LotOrder lot, Competition competition, int index = 0)
        {
            Order order = lot.ParentOrder;
            if (order == null) return;

            order.TargetCompetition = competition;
            lot.IsDeleted = true;

            // The next lot number is one above the highest existing number; the appended 0 makes
            // an empty competition start at 1. E.g. numbers 1, 2 and 5 give 6. This overwrites the
            // number copied by CovertToCompLot.
            int number = competition.Lots.Select(l => l.Number).Concat(new int[] { 0 }).Max() + 1;
            var newlot = CovertToCompLot(lot);
            newlot.Number = number;
            if (index < 0 || index > competition.LotsCount)
            {
                competition.AddLot(newlot);
                return;
            }

            competition.InsertLot(index, newlot);
        }
        private void Move(Order order, CompetitionCollection collection, int index = 0)
        {
            // Converts the order, with all its lots and positions, before marking the source
            // deleted. Unlike the other two moves, it sets no TargetCompetition on the source.
            Competition competition = CovertToCompetition(order);
            order.IsDeleted = true;

            if (index < 0 || index > collection.Count)
            {
                collection.Add(competition);
                return;
            }

            collection.Insert(index, competition);
        }

        private PositionComp CovertToCompPosition(PositionOrder positionOrder, bool isNew = true)
        {
            // Creates a new competition position with ID and ParentID 0 and a Source link back to
            // the order position. isNew is true on the Move path and false for the Copy methods.
            return new PositionComp
            {
                ID = 0,
                ParentID = 0,
                IsNew = isNew,
                Source = positionOrder,
                Quantity = positionOrder.Summ,
                Name = positionOrder.Name,
                MaxPrice = positionOrder.Summ,
                Summ = positionOrder.Summ,
                Propertes = positionOrder.Propertes

            };
        }
        private LotComp CovertToCompLot(LotOrder lot, bool isNew = true)
        {
            // Keeps the source lot number and converts every position with the same isNew flag.
            LotComp newlot = new LotComp
            {
                ID = 0,
                ParentID = 0,
                IsNew = isNew,
                Source = lot,
                Name = lot.Name,
                Number = lot.Number,
                Summ = lot.Summ,
                Propertes = lot.Propertes
            };

            foreach (PositionOrder position in lot.Positions)
                newlot.AddPosition(CovertToCompPosition(position, isNew));

            return newlot;
        }
        private Competition CovertToCompetition(Order order, bool isNew = true)
        {
            // Starts with ID 0 and an empty competition code, then converts each lot and its
            // positions through CovertToCompLot.
            Competition competition = new Competition
            {
                ID = 0,
                SourceOrder = order,
                IsNew = isNew,
                Name = order.Name,
                CompCode = string.Empty,
                Propertes = order.Propertes
            };

            foreach (LotOrder lot in order.Lots)
                competition.AddLot(CovertToCompLot(lot, isNew));

            return competition;
        }

        private void TargetOrSourceChanged()
        {
            // Announces only these five derived properties; Count, the drag messages and
            // FirstDraggingObjectName are not notified here.
            OnPropertyChanged(nameof(TargetMessage));
            OnPropertyChanged(nameof(AllowDrag));
            OnPropertyChanged(nameof(ToCompetitionCollection));
            OnPropertyChanged(nameof(ToCompetition));
            OnPropertyChanged(nameof(ToLot));
        }

        public void ClearTarget()
        {
            // Emptying all four target slots lets each SetTarget overload keep a single target.
            // Index keeps its old value.
            Position = null;
            Lot = null;
            Competition = null;
            CompetitionCollection = null;

            TargetOrSourceChanged();
        }

        public void SetTarget(object newTarget, int targetRowHandle = 0)
        {
            // Dispatches on the runtime type for callers holding an untyped target. Any other type
            // leaves every target null, so AllowDrag turns false, but Index is still set.
            // Notifications fire twice: once in ClearTarget and once at the end.
            ClearTarget();

            if (newTarget is Competition)
                Competition = newTarget as Competition;

            else if (newTarget is LotComp)
                Lot = newTarget as LotComp;

            else if (newTarget is PositionComp)
                Position = newTarget as PositionComp;

            else if (newTarget is CompetitionCollection)
                CompetitionCollection = newTarget as CompetitionCollection;

            Index = targetRowHandle;
            TargetOrSourceChanged();
        }

        /// <summary>
        /// The typed overloads are chosen at compile time when the argument's static type matches.
        /// Each one replaces the previous target in the same way as the object version.
        /// </summary>
        public void SetTarget(PositionComp positionComp, int targetRowHandle = 0)
        {
            ClearTarget();

            Position = positionComp;
            Index = targetRowHandle;
            TargetOrSourceChanged();
        }
        public void SetTarget(LotComp lot, int targetRowHandle = 0)
        {
            ClearTarget();

            Lot = lot;
            Index = targetRowHandle;
            TargetOrSourceChanged();
        }
        public void SetTarget(Competition comp, int targetRowHandle = 0)
        {
            ClearTarget();

            Competition = comp;
            Index = targetRowHandle;
            TargetOrSourceChanged();
        }
        public void SetTarget(CompetitionCollection compCol, int targetRowHandle = 0)
        {
            ClearTarget();

            CompetitionCollection = compCol;
            Index = targetRowHandle;
            TargetOrSourceChanged();
        }

        public void ClearSelection()
        {
            // Clears the selection flags of the dragged objects only. The drag lists keep their
            // contents, and children of dragged orders or lots are not touched.
            foreach (PositionOrder position in Positions)
                position.IsSelected = false;

            foreach (LotOrder lot in Lots)
                lot.IsSelected = false;

            foreach (Order order in Orders)
                order.IsSelected = false;
        }

        //идентификаторы выбранных объектов
        public int[] GetSelectedPositionsID()
        {
            // Copies IDs in list order, since the backward loop fills index i from item i; an
            // empty list gives an empty array. The lot and order variants below work the same way.
            int[] selectedSourcePositions = new int[Positions.Count];

            for (int i = Positions.Count - 1; i >= 0; i--)
                selectedSourcePositions[i] = Positions[i].ID;

            return selectedSourcePositions;
        }

        public int[] GetSelectedLotsID()
        {
            int[] selectedSourceLots = new int[Lots.Count];

            for (int i = Lots.Count - 1; i >= 0; i--)
                selectedSourceLots[i] = Lots[i].ID;

            return selectedSourceLots;
        }

        public int[] GetSelectedOrdersID()
        {
            int[] selectedSourceOrders = new int[Orders.Count];

            for (int i = Orders.Count - 1; i >= 0; i--)
                selectedSourceOrders[i] = Orders[i].ID;

            return selectedSourceOrders;
        }

        public int GetTargetID()
        {
            // A competition target wins over a lot. Collection and position targets, or no target,
            // give 0.
            if (Competition != null)
                return Competition.ID;
            return Lot != null ? Lot.ID : 0;
        }

        //получить из одной строки
        public static Competition CreateNewCompetition(DataTable dataTable)
        {
            // Reads only the first row and expects the columns Comp_Id, Comp_Name, CompCode, Type,
            // DeliveryWorks, User_Id and Cust_ID. The int casts need non-null values, while the
            // string columns turn DBNull into null through as. The result is marked not new, with
            // FullName equal to Name.
            DataRow row = dataTable.Rows[0];

            int id = dataTable.Rows.Count > 0 ? (int)dataTable.Rows[0]["Comp_Id"] : 0;
            string name = row["Comp_Name"] as string;
            string code = row["CompCode"] as string;

            return new Competition
            {
                ID = id,
                Name = name,
                FullName = name,
                IsNew = false,
                CompCode = code,
                Type = (int)row["Type"],
                DeliveryWorks = (int)row["DeliveryWorks"],
                UserId = row["User_Id"] as string,
                CustomersID = row["Cust_ID"] as string
            };
        }

        public static DataRow GetCompDataRow(Competition competition)
        {
            if (competition == null)
                return null;

            // Builds a throwaway four-column table and returns a row made by NewRow but never
            // added, so its RowState is Detached. Comp_Id is the auto-increment key, yet
            // competition.ID is written over the generated value.
            DataTable table = new DataTable("CompTemp");

            DataColumn column = new DataColumn
            {
                DataType = Type.GetType("System.Int32"),
                ColumnName = "Comp_Id",
                AutoIncrement = true
            };

            table.Columns.Add(column);

            column = new DataColumn
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Comp_Name"
            };

            table.Columns.Add(column);

            column = new DataColumn
            {
                DataType = Type.GetType("System.Int32"),
                ColumnName = "DeliveryWorks"
            };

            table.Columns.Add(column);

            column = new DataColumn
            {
                DataType = Type.GetType("System.Int32"),
                ColumnName = "Type"
            };

            table.Columns.Add(column);

            table.PrimaryKey = new DataColumn[] { table.Columns["Comp_Id"] };

            DataRow row = table.NewRow();

            row["Comp_Id"] = competition.ID;
            row["Comp_Name"] = competition.Name;
            row["DeliveryWorks"] = competition.DeliveryWorks;
            row["Type"] = competition.Type;

            return row;
        }

        public static DataTable GetCompLotDataTable()
        {
            // Defines the lot schema that CompLotToDataTable fills and CovertToCompLot(DataRow)
            // reads. The last five columns explicitly allow DBNull, and the auto-incremented
            // Lot_Id is overwritten when a row is filled from a lot.
            return new DataTable("Lot")
            {
                Columns =
                {
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Lot_Id", AutoIncrement=true },
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Comp_Id"},
                    new DataColumn{DataType=Type.GetType("System.String") ,ColumnName="Lot_Name"},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Lot_Numer"},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="Lot_Sum"},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="Lot_Step"},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="Min_Step"},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="Max_Step"},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Lot_Status"},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="OKDP_Id"},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Preference_Id"},
                    new DataColumn{DataType=Type.GetType("System.String"),ColumnName="Preference_Text"},
                    new DataColumn{DataType=Type.GetType("System.Decimal"), ColumnName="SumPos"},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="Cust_Id", AllowDBNull=true},
                    new DataColumn{DataType=Type.GetType("System.Int32"),ColumnName="StepsCount", AllowDBNull=true},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="StartPrice", AllowDBNull=true},
                    new DataColumn{DataType=Type.GetType("System.Int32") ,ColumnName="Lot_Period", AllowDBNull=true},
                    new DataColumn{DataType=Type.GetType("System.Decimal") ,ColumnName="PriceCut", AllowDBNull=true},
                }
            };
        }

        public static DataTable CompLotToDataTable(LotComp lotComp)
        {
            if (lotComp == null)
                return null;

            // Fills one row from the lot and adds it, so the result is a one-row table. Null Summ
            // and OKDPId become 0, and the fields written through SetField store DBNull for a null
            // value. Cust_Id stays DBNull when CustomerId is null, and Preference_Id and
            // Preference_Text are never filled.
            DataTable dataTable = GetCompLotDataTable();
            DataRow dataRow = dataTable.NewRow();

            dataRow["Lot_Id"] = lotComp.ID;
            dataRow["Comp_Id"] = lotComp.ParentID;
            dataRow["Lot_Name"] = lotComp.Name;
            dataRow["Lot_Numer"] = lotComp.Number;
            dataRow["Lot_Sum"] = lotComp.Summ ?? 0;
            dataRow["Lot_Step"] = lotComp.Step;
            dataRow["Min_Step"] = lotComp.MinStep;
            dataRow["Max_Step"] = lotComp.MaxStep;
            dataRow["Lot_Status"] = lotComp.LotStatus;
            dataRow["OKDP_Id"] = lotComp.OKDPId ?? 0;
            dataRow["SumPos"] = lotComp.PosSumm;
            dataRow.SetField("StepsCount", lotComp.StepsCount);            
            dataRow.SetField("StartPrice", lotComp.StartPrice);
            dataRow.SetField("Lot_Period", lotComp.Period);
            dataRow.SetField("PriceCut", lotComp.PriceCut);

            if (lotComp.CustomerId != null)
                dataRow["Cust_Id"] = lotComp.CustomerId;

            dataTable.Rows.Add(dataRow);
            return dataTable;
        }

        public static LotComp CovertToCompLot(DataRow dataRow)
        {
            // Maps a row back to a lot. Lot_Id must be non-null. The other plain fields use IsNull
            // to fall back to 0 or an empty name. Lot_Sum, OKDP_Id, StartPrice, Lot_Period and
            // Cust_Id use as, so DBNull becomes null. A row made by CompLotToDataTable for a lot
            // without OKDPId therefore reads back 0, not null.
            return new LotComp()
            {
                ID = (int)dataRow["Lot_Id"],
                ParentID = dataRow.IsNull("Comp_Id") ? 0 : (int)dataRow["Comp_Id"],
                Name = dataRow.IsNull("Lot_Name") ? string.Empty : dataRow["Lot_Name"] as string,
                Number = dataRow.IsNull("Lot_Numer") ? 0 : (int)dataRow["Lot_Numer"],
                Summ = dataRow["Lot_Sum"] as decimal?,
                Step = dataRow.IsNull("Lot_Step") ? 0 : (decimal)dataRow["Lot_Step"],
                MinStep = dataRow.IsNull("Min_Step") ? 0 : (decimal)dataRow["Min_Step"],
                MaxStep = dataRow.IsNull("Max_Step") ? 0 : (decimal)dataRow["Max_Step"],
                LotStatus = dataRow.IsNull("Lot_Status") ? 0 : (int)dataRow["Lot_Status"],
                OKDPId = dataRow["OKDP_Id"] as int?,
                StepsCount = dataRow.IsNull("StepsCount") ? 0 : (int)dataRow["StepsCount"],
                StartPrice = dataRow["StartPrice"] as decimal?,
                Period = dataRow["Lot_Period"] as int?,
                PriceCut = dataRow.IsNull("PriceCut") ? 0 : (decimal)dataRow["PriceCut"],
                CustomerId = dataRow["Cust_Id"] as int?,
            };
        }

        public static LotPosition ComvertToSerializable(PositionComp positionComp)
        {
            // Copies the position field by field into LotPosition, with a null Quantity becoming
            // 0. The Properties initializer adds one measure-units entry to the collection the new
            // object already holds, using an empty string when MeasureUnits is null.
            return new LotPosition()
            {
                ID = positionComp.ID,
                NodeId = positionComp.NodeId,
                Quantity = positionComp.Quantity ?? 0,
                Name = positionComp.Name,
                Sum = positionComp.Summ,
                Price = positionComp.MaxPrice,
                Code = positionComp.Code,
                NodeName = positionComp.NodeName,
                CatalogType = positionComp.CatalogType,

                MustSpecifyDrugPackage = positionComp.MustSpecifyDrugPackage,
                SpecifyDrugPackageReason = positionComp.SpecifyDrugPackageReason,
                CatalogMnnName = positionComp.CatalogMnnName,

                OKVEDId = positionComp.OKVEDId,
                CodeOKVED = positionComp.OKVEDCode,
                OKVEDName = positionComp.OKVEDName,

                CatalogTRUId = positionComp.CatalogTRUId,
                TRUCode = positionComp.TRUCode,
                TRUName = positionComp.TRUName,

                AddCharacteristicInfoReason = positionComp.AddCharacteristicInfoReason,

                CatalogJnvlpId = positionComp.CatalogJnvlpId,
                CatalogJnvlpName = positionComp.CatalogJnvlpName,
                IsJNVLP = positionComp.IsJNVLP,
                MnnId = positionComp.MnnId,
                HasNumericAmount = positionComp.HasNumericAmount,

                Properties =
                {
                    new PositionProperty(PositionProperty.MEASURE_UNITS_PROPERTY_ID, string.Empty,string.Empty, positionComp.MeasureUnits??string.Empty),
                },
            };
        }

        #region Текущий объект перетаскивания
        /// <summary>
        /// Counts lots inside dragged orders plus dragged lots; dragged positions do not count.
        /// E.g. orders with 3 and 1 lots plus 2 dragged lots give 6.
        /// </summary>
        public int LotInDragList =>
            Orders.Sum(order => order.Lots.Count) + Lots.Count;//кол-во лотов

        /// <summary>
        /// Counts positions at all three levels: inside the lots of dragged orders, inside dragged
        /// lots, and the dragged positions themselves. It uses Positions.Count, not PosCount.
        /// </summary>
        public int PosInDragList =>
            Orders.Sum(order => order.Lots.Sum(lot => lot.Positions.Count)) +
            Lots.Sum(lot => lot.Positions.Count) + Positions.Count;
        #endregion

        #region Копирование объектов 
        //1
        public void CopyAllOrderPosesToLot(OrderCollection orderCollection)
        {
            // Needs dragged orders and a Lot target, otherwise does nothing. Every position of
            // every lot in each order is appended to the target lot with isNew false, and the
            // order is then removed from the given collection instead of being marked deleted.
            if (Orders.Count <= 0 || Lot == null) return;

            foreach (Order order in Orders)
            {
                foreach (LotOrder lot in order.Lots)
                {
                    foreach (PositionOrder position in lot.Positions)
                    {
                        PositionComp newPos = CovertToCompPosition(position, false);
                        Lot.AddPosition(newPos);
                    }
                }
                orderCollection.Remove(order);
            }
        }
        //1
        public void CopyOrderPosToComp()
        {
            // Appends each dragged position to the target lot and detaches it from its source lot
            // when that lot is known. Index is not used, so copies always go to the end.
            if (Positions.Count <= 0 || Lot == null) return;

            foreach (PositionOrder position in Positions)
            {
                PositionComp newPos = CovertToCompPosition(position, false);
                Lot.AddPosition(newPos);
                position.Parent?.Positions.Remove(position);
            }
        }
        //2
        public void CopyOrderLotToComp()
        {
            // Adds each dragged lot, with its positions, to the target competition and removes it
            // from its parent order. The source lot number is kept rather than renumbered as in
            // MoveLots.
            if (Lots.Count <= 0 || Competition == null) return;

            foreach (LotOrder lot in Lots)
            {
                var newLot = CovertToCompLot(lot, false);
                Competition.AddLot(newLot);
                lot.ParentOrder?.Lots.Remove(lot);
            }
        }

        //3
        public void MakeCompetitionFromOrder(OrderCollection orderCollection)
        {
            // Each new competition is inserted at position 0 of the target collection, and its
            // source order is removed from the given collection.
            if (Orders.Count <= 0 || CompetitionCollection == null) return;

            foreach (Order order in Orders)
            {
                Competition newComp = CovertToCompetition(order, false);
                CompetitionCollection.Insert(0, newComp);
                orderCollection.Remove(order);
            }
        }
        #endregion

        #region Окончания для разного размера чисел в сообщениях 
        /// <summary>
        /// Plural forms in GetNumEnding's index order: the form after 1, the form after 2 to 4, and
        /// the form after 5 and up or 11 to 20. Accusative sets feed the will-be-moved texts, and
        /// nominative sets feed the counts of selected items.
        /// </summary>
        public static string[] LotCasesAccusative = { "лот", "лота", "лотов" };
        public static string[] PositionCasesAccusative = { "позицию", "позиции", "позиций" };
        public static string[] OrderCasesAccusative = { "заявку", "заявки", "заявок" };
        public static string[] OrderCasesNominative = { "заявка", "заявки", "заявок" };

        public static string[] LotCasesNominative = { "лот", "лота", "лотов" };
        public static string[] PositionCasesNominative = { "позиция", "позиции", "позиций" };

        public static string[] CompetitionCasesNominative = { "торги", "торгов", "торгов" };


        public static string[] OrderCasesGenitive = { "заявки", "заявок", "заявок" };
        #endregion

        #region Название объекта в родительном падеже
        public static string GetNameGenitive(Object obj)
        {
            // Returns a fixed genitive word for each known source or competition type and
            // ToString() for any other object. A null argument fails every is test and then throws
            // on that ToString() call.
            if (obj is Competition) return "торгов";
            if (obj is LotComp || obj is LotOrder ) return "лота";
            if (obj is PositionComp || obj is PositionOrder) return "позиции";
            if (obj is Order) return "заявки";

            return obj.ToString();
        }
        #endregion
    }
}
