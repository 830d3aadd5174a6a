/*
 * Keeps a price substantiation for plan positions as seven lists (methods, information sources,
 * position–source pairs with prices, contract positions, Jnvlp items, credit periods and
 * position–main-method pairs) plus calculation versions per method type, and computes each
 * position's price from them. The stream constructor and Write share one fixed binary layout, so
 * their field order must change together. Removal is mostly soft: children are flagged with Delete
 * and revived with Revert, and only items that are both IsNew and IsDeleted are dropped from the
 * lists. Editing goes through CreateEditingCopy, which detaches a subset for one method, and
 * CommitChanges, which merges that subset back. Prices flow from CalculateMainPrice through
 * CalculatePrice to the calculator for each method type; drug purchases combine four component
 * prices before VAT is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// Содержит всю информацию по обоснованию НМЦ
	/// </summary>
	public class PriceSubstantiation : ISerializable
	{
		/// <summary>
		/// НДС по умолчанию
		/// </summary>
		public static decimal DefaultValueAddedTax
		{
			// VAT as a fraction, not a percentage. CalculateDrugPurchasePrice multiplies by 1 +
			// this value whenever the position's DrugPurchase pair has no ValueAddedTax of its
			// own, so 100 becomes 110.
			get { return 0.1m; }
		}

		/// <summary>
		/// Признак применения коэффициента по умолчанию
		/// </summary>
		public static bool? DefaultCoefficientApplied
		{
			get { return true; }
		}

		/// <summary>
		/// Дата создания обоснования*
		/// </summary>
		public DateTime? CreationDate { get; set; }

		/// <summary>
		/// Был ли отредактирован обоснованием НМЦ
		/// </summary>
		public bool IsChanged
		{
			get
			{
				// Derived on every read: true as soon as any child in any of the seven lists
				// reports IsChanged. CurrentVersions, HolderId, CreationDate and the rounding
				// settings are not inspected, so changing only those leaves this false.
				return SubstantiationMethods.Any(p => p.IsChanged) ||
					   SubstantiationSources.Any(p => p.IsChanged) ||
					   PositionSourcePairs.Any(p => p.IsChanged) ||
					   SubstantiationContractPositions.Any(p => p.IsChanged) ||
					   CreditPeriods.Any(p => p.IsChanged) ||
					   PositionMethodPairs.Any(p => p.IsChanged) ||
					   SubstantiationJnvlpItems.Any(p => p.IsChanged);
			}
			// Assignments through this setter are discarded; the value always comes from the child
			// lists.
			private set { }
		}

		/// <summary>
		/// Идентификатор заказчика
		/// </summary>
		public int HolderId { get; set; } = -1;

		/// <summary>
		/// Методы обоснования
		/// </summary>
		public List<SubstantiationMethod> SubstantiationMethods { get; set; } = new List<SubstantiationMethod>();

		/// <summary>
		/// Источники информации
		/// </summary>
		public List<SubstantiationSource> SubstantiationSources { get; set; } = new List<SubstantiationSource>();

		/// <summary>
		/// Позиции планов графиков и соответствующие им цены из методов обоснования
		/// </summary>
		public List<PositionSourcePair> PositionSourcePairs { get; set; } = new List<PositionSourcePair>();

		/// <summary>
		/// Позиции договоров для метода 3 (Информация о количестве и цене товара,
		/// внесенной в реестр контрактов)
		/// </summary>
		public List<SubstantiationContractPosition> SubstantiationContractPositions { get; set; } = new List<SubstantiationContractPosition>();

		/// <summary>
		/// Информация по срокам для методов с расчетом по депозиту
		/// </summary>
		public List<CreditPeriod> CreditPeriods { get; set; } = new List<CreditPeriod>();

		/// <summary>
		/// Пары позиции плана-графика - метод обоснования
		/// </summary>
		public List<SubstantiationPosition> PositionMethodPairs { get; set; } = new List<SubstantiationPosition>();

		/// <summary>
		/// Позиции базы ЖНВЛП (Реестр лекарственных средств для ветеринарного применения)
		/// </summary>
		public List<SubstantiationJnvlpItem> SubstantiationJnvlpItems { get; set; } = new List<SubstantiationJnvlpItem>();

		/// <summary>
		/// Текущие версии ГОСТов
		/// </summary>
		public Dictionary<SubstantiationMethodType, int> CurrentVersions { get; set; } = new Dictionary<SubstantiationMethodType, int>();

		/// <summary>
		/// Округление для промежуточного расчета
		/// </summary>
		public int InterPriceRounding { get; set; } = 10;

		/// <summary>
		/// Округление для финального расчета
		/// </summary>
		public int FinalPriceRounding { get; set; } = 2;

		/// <summary>
		/// Создает новый экземпляр класса PriceSubstantiation
		/// </summary>
		public PriceSubstantiation()
		{

		}

		/// <summary>
		/// Создает новый экземпляр класса PriceSubstantiation
		/// </summary>
		public PriceSubstantiation(Stream stream)
		{
			// The reader is not disposed, so the stream stays open for the child constructors that
			// follow. They read from the same stream, so each record must be consumed in exactly
			// the order Write produced it.
			var reader = new BinaryReader(stream);

			// Layout begins with HolderId as an int32, then a presence flag and an optional date.
			HolderId = reader.ReadInt32();

			// When the flag is false no date bytes follow, and CreationDate stays null.
			if (reader.ReadBoolean())
			{
				CreationDate = IOUtils.ReadDateTime(reader);
			}

			// Each list is an int32 count followed by that many records. The order is methods,
			// sources, position–source pairs, contract positions, Jnvlp items, credit periods,
			// position–method pairs and then versions. Jnvlp items come before credit periods even
			// though the properties are declared the other way round.
			var count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				// Each child constructor consumes its own record from the shared stream and leaves
				// the position at the next record.
				SubstantiationMethods.Add(new SubstantiationMethod(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				SubstantiationSources.Add(new SubstantiationSource(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				PositionSourcePairs.Add(new PositionSourcePair(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				SubstantiationContractPositions.Add(new SubstantiationContractPosition(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				SubstantiationJnvlpItems.Add(new SubstantiationJnvlpItem(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				CreditPeriods.Add(new CreditPeriod(stream));
			}

			count = reader.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				PositionMethodPairs.Add(new SubstantiationPosition(stream));
			}

			count = reader.ReadInt32();
			// The property initializer has already created the dictionary before the constructor
			// body runs, so this keeps that instance.
			CurrentVersions = CurrentVersions ?? new Dictionary<SubstantiationMethodType, int>();
			for (var i = 0; i < count; i++)
			{
				// C# evaluates arguments left to right, so the enum key is read before its
				// version. A key repeated in the stream makes Dictionary.Add throw
				// ArgumentException.
				CurrentVersions.Add((SubstantiationMethodType)reader.ReadInt32(), reader.ReadInt32());
			}
		}

		/// <summary>
		/// Записывает содержимое класса в поток
		/// </summary>
		public void Write(Stream stream)
		{
			// The writer and the children's Write(stream) calls interleave on one stream, so the
			// sequence of calls below is the format the stream constructor expects.
			var writer = new BinaryWriter(stream);

			writer.Write(HolderId);

			// The presence flag is written even when there is no date, so the reader always knows
			// whether a date record follows.
			writer.Write(CreationDate.HasValue);
			if (CreationDate.HasValue)
			{
				IOUtils.Write(writer, CreationDate.Value);
			}

			// Each collection is prefixed by its count so the reader knows how many child records
			// to construct.
			writer.Write(SubstantiationMethods.Count);
			foreach (var method in SubstantiationMethods)
			{
				method.Write(stream);
			}

			writer.Write(SubstantiationSources.Count);
			foreach (var source in SubstantiationSources)
			{
				source.Write(stream);
			}

			writer.Write(PositionSourcePairs.Count);
			foreach (var pair in PositionSourcePairs)
			{
				pair.Write(stream);
			}

			writer.Write(SubstantiationContractPositions.Count);
			foreach (var pos in SubstantiationContractPositions)
			{
				pos.Write(stream);
			}

			// Jnvlp items are written before credit periods, matching the read order rather than
			// the property order.
			writer.Write(SubstantiationJnvlpItems.Count);
			foreach (var pos in SubstantiationJnvlpItems)
			{
				pos.Write(stream);
			}

			writer.Write(CreditPeriods.Count);
			foreach (var crd in CreditPeriods)
			{
				crd.Write(stream);
			}

			writer.Write(PositionMethodPairs.Count);
			foreach (var pair in PositionMethodPairs)
			{
				pair.Write(stream);
			}

			// Keys are stored as the enum's int value. The reader casts them back without checking
			// them against the defined members.
			writer.Write(CurrentVersions.Count);
			foreach (var pair in CurrentVersions)
			{
				writer.Write((int)pair.Key);
				writer.Write(pair.Value);
			}
		}

		/// <summary>
		/// Возвращает первое свободное значение идентификатора для источника информации
		/// </summary>
		public int GetSubstantiationSourceNextId()
		{
			// New sources get a negative temporary id one below the current minimum. With ids {5,
			// -3} the result is -4. With ids {5, 7} the minimum gives 4, which is positive, so -1
			// is returned. An empty list also gives -1.
			var id = SubstantiationSources.Any() ? SubstantiationSources.Min(p => p.Id) - 1 : -1;
			return id > 0 ? -1 : id;
		}

		/// <summary>
		/// Возвращает первое свободное значение идентификатора для метода обоснования
		/// </summary>
		public int GetMethodNextId()
		{
			// Same allocation rule as for sources: with method ids {-1, -2} the next id is -3, and
			// with only positive ids it is -1.
			var id = SubstantiationMethods.Any() ? SubstantiationMethods.Min(p => p.Id) - 1 : -1;
			return id > 0 ? -1 : id;
		}

		/// <summary>
		/// Подсчитывает количество источников в методе
		/// </summary>
		public int SourceCountByMetodType(SubstantiationMethodType methodType)
		{
			// Only the first method of the given type is used, and it matches even when it is
			// soft-deleted. Deleted sources are not counted. When no method of that type exists
			// the result is 0.
			var metodId = SubstantiationMethods.FirstOrDefault(p => p.MethodType == methodType)?.Id;

			return metodId == null
				? 0
				: SubstantiationSources.Count(p => !p.IsDeleted && p.ParentId == metodId);
		}

		/// <summary>
		/// Создает метод обоснования
		/// </summary>
		public SubstantiationMethod AddMethod(int id, SubstantiationMethodType methodType, string name)
		{
			// At most one method per type is created here. A deleted match is revived. An active
			// match is returned unchanged, and the id and name arguments are ignored for it. Only
			// when no method of that type exists is a new one built and appended.
			var method = SubstantiationMethods.FirstOrDefault(p => p.MethodType == methodType);

			if (method != null && method.IsDeleted)
			{
				method.Revert();
			}
			else if (method == null)
			{
				method = CreateNewSubstantiationMethod(id, methodType, name);
				SubstantiationMethods.Add(method);
			}

			return method;
		}

		/// <summary>
		/// Builds a method without adding it to SubstantiationMethods. AddMethod appends the result
		/// itself, while GetOrCreateMethod returns it detached.
		/// </summary>
		private SubstantiationMethod CreateNewSubstantiationMethod(int id, SubstantiationMethodType methodType, string name)
		{
			var res = new SubstantiationMethod
			{
				HolderId = HolderId,
				MethodType = methodType,
				MethodTypeName = name,
				Id = id
			};

			// The calculation version comes from CurrentVersions for this type, or 0 when the map
			// has no entry for it.
			res.CalculationVersion = CurrentVersions.Any(p => p.Key == methodType) ? CurrentVersions[methodType] : 0;
			// A drug-purchase method created when SystemUUID.IsValdarixRepublic is true starts with
			// the minimum-price calculation, which CalculateComparableMarketPrice reads from
			// CalculationType.
			res.CalculationType = SystemUUID.IsValdarixRepublic && methodType == SubstantiationMethodType.DrugPurchase;
			// CalculationState becomes 1 under exactly the condition that sets CalculationType,
			// and 0 otherwise.
			res.CalculationState = SystemUUID.IsValdarixRepublic && methodType == SubstantiationMethodType.DrugPurchase ? 1 : 0;

			return res;
		}

		/// <summary>
		/// Private overload that draws the id from GetMethodNextId, so callers need not allocate
		/// one.
		/// </summary>
		private SubstantiationMethod AddMethod(SubstantiationMethodType methodType, string name)
		{
			return AddMethod(GetMethodNextId(), methodType, name);
		}

		/// <summary>
		/// Удаляет метод обоснования и все связанные с ним объекты
		/// </summary>
		public void DeleteMethod(SubstantiationMethodType type)
		{
			// Only the first method of the given type is deleted. The cascade soft-deletes the
			// sources whose ParentId is its id, together with each such source's position pairs,
			// contract positions and Jnvlp items. It also soft-deletes credit periods whose
			// ParenId matches. Position–method pairs are not deleted; their method reference is
			// cleared instead.
			var method = SubstantiationMethods.FirstOrDefault(p => p.MethodType == type);
			if (method != null)
			{
				method.Delete();

				// The source lookup ignores the IsDeleted flag, so sources that were already
				// deleted are visited again and their children flagged as well.
				foreach (var source in SubstantiationSources.Where(p => p.ParentId == method.Id))
				{
					source.Delete();

					foreach (var pair in PositionSourcePairs.Where(p => p.SourceId == source.Id))
					{
						pair.Delete();
					}

					foreach (var pair in SubstantiationContractPositions.Where(p => p.SubstantiationSourseId == source.Id))
					{
						pair.Delete();
					}

					foreach (var item in SubstantiationJnvlpItems.Where(p => p.SubstantiationSourseId == source.Id))
					{
						item.Delete();
					}
				}

				foreach (var period in CreditPeriods.Where(p => p.ParenId == method.Id))
				{
					period.Delete();
				}

				foreach (var pair in PositionMethodPairs.Where(p => p.SubstantiationMetodId == method.Id))
				{
					// Clearing the reference leaves the position without a main method.
					// CalculateMainPrice then finds no method and returns 0 for it.
					pair.SubstantiationMetodId = null;
				}

				// Items that were added and then deleted are removed from the lists. Other deleted
				// items stay in place with their flag set. PositionMethodPairs is not purged here.
				SubstantiationMethods.RemoveAll(p => p.IsNew && p.IsDeleted);
				SubstantiationSources.RemoveAll(p => p.IsNew && p.IsDeleted);
				PositionSourcePairs.RemoveAll(p => p.IsNew && p.IsDeleted);
				SubstantiationContractPositions.RemoveAll(p => p.IsNew && p.IsDeleted);
				SubstantiationJnvlpItems.RemoveAll(p => p.IsNew && p.IsDeleted);
				CreditPeriods.RemoveAll(p => p.IsNew && p.IsDeleted);
			}
		}

		/// <summary>
		/// Создает источник информации
		/// </summary>
		public SubstantiationSource AddSource(int methodId, SubstantiationSourceType type)
		{
			// The id is the next free negative source id, shifted by -100 times the method id's
			// absolute value. For methodId -1 and no sources: -1, then -100 + -1 = -101. A second
			// source for the same method: minimum -101 gives -102, then -100 + -102 = -202.
			var id = SubstantiationSources.Any() ? SubstantiationSources.Min(p => p.Id) - 1 : -1;
			id = id > 0 ? -1 : id;

			id = -100 * Math.Abs(methodId) + id;

			var source = new SubstantiationSource
			{
				HolderId = HolderId,
				SourceType = type,
				Id = id,
				ParentId = methodId
			};

			SubstantiationSources.Add(source);

			return source;
		}

		/// <summary>
		/// Создает источник информации
		/// </summary>
		public SubstantiationSource AddSource(SubstantiationMethod method, SubstantiationSourceType type = SubstantiationSourceType.Undetermined)
		{
			// An Undetermined type is resolved from the method: a Different method gets a
			// Different source, and every other method gets SingleBasicSource.
			if (type == SubstantiationSourceType.Undetermined)
			{
				type = method.MethodType == SubstantiationMethodType.Different
						   ? SubstantiationSourceType.Different
						   : SubstantiationSourceType.SingleBasicSource;
			}

			return AddSource(method.Id, type);
		}

		/// <summary>
		/// Добавляет пару позиция - источник
		/// </summary>
		public PositionSourcePair AddPositionSourcePair(int positionId, int sourceId, bool usedInCalculation = false, decimal? price = null)
		{
			// The source and its method are looked up only to fill SourceType and MethodType on a
			// new pair. An unknown sourceId falls back to SingleBasicSource and Undetermined.
			var source = SubstantiationSources.FirstOrDefault(p => p.Id == sourceId);
			// When the source is missing, source?.ParentId is null, the comparison with each
			// method's Id fails, and method stays null.
			var method = SubstantiationMethods.FirstOrDefault(p => p.Id == source?.ParentId);
			// Pairs are matched by position and source regardless of IsDeleted, so a pair that was
			// deleted earlier is found here and reused.
			var pair = PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId &&
															   p.SourceId == sourceId);

			if (pair == null)
			{
				pair = new PositionSourcePair
				{
					PositionId = positionId,
					SourceId = sourceId,
					SourceType = source?.SourceType ?? SubstantiationSourceType.SingleBasicSource,
					MethodType = method?.MethodType ?? SubstantiationMethodType.Undetermined,
					UsedInCalculation = usedInCalculation,
					Price = price ?? 0
				};

				PositionSourcePairs.Add(pair);
			}
			else
			{
				// An existing pair is reverted rather than duplicated, and its UsedInCalculation
				// is left as it was. Only a price that is actually supplied overwrites the
				// existing price.
				pair.Revert();
			}

			if (price != null)
			{
				pair.Price = price.Value;
			}

			return pair;
		}

		/// <summary>
		/// Создает информацию по срокам
		/// </summary>
		public CreditPeriod AddCreditPeriod(int methodId, int year, int days)
		{
			// Same temporary-id rule as for sources: one below the smallest id, or -1 when the
			// list is empty or the result would be positive.
			var id = CreditPeriods.Any() ? CreditPeriods.Min(p => p.Id) - 1 : -1;
			id = id > 0 ? -1 : id;

			var period = new CreditPeriod
			{
				DayCount = days,
				Year = year,
				ParenId = methodId,
				Id = id
			};

			CreditPeriods.Add(period);

			return period;
		}

		/// <summary>
		/// Создает позицию договора в реестре
		/// </summary>
		public SubstantiationContractPosition AddContractPosition(
			int sourcePositionId,
			SubstantiationContractPosition contractPosition)
		{
			// The first Contracts source in the whole list is used, whichever method it belongs
			// to. Without one the method returns null and adds nothing. A deleted source is
			// revived so the new position has a live parent.
			var source = SubstantiationSources.FirstOrDefault(
				p => p.SourceType == SubstantiationSourceType.Contracts);

			if (source == null)
			{
				return null;
			}

			if (source.IsDeleted)
			{
				source.Revert();
			}

			// A fresh id is computed first but is replaced by the existing position's id when a
			// match is found below.
			var id = SubstantiationContractPositions.Any() ? SubstantiationContractPositions.Min(p => p.Id) - 1 : -1;
			id = id > 0 ? -1 : id;

			// Positions are keyed by plan position and ContractPositionId. Adding the same
			// contract line again revives and updates the existing entry instead of creating a
			// second one.
			var position = SubstantiationContractPositions.FirstOrDefault(
				k => k.SourcePositionId == sourcePositionId &&
					 k.ContractPositionId == contractPosition.ContractPositionId);

			if (position != null)
			{
				id = position.Id;
				position.Revert();
			}
			else
			{
				position = new SubstantiationContractPosition();
				SubstantiationContractPositions.Add(position);
			}

			// Fields are copied out of the argument, which is never stored itself. The source link
			// always points at the Contracts source found above.
			position.Id = id;
			position.ContractPrice = contractPosition.ContractPrice;
			position.ContractQuantity = contractPosition.ContractQuantity;
			position.Name = contractPosition.Name;
			position.ContractReestrNumber = contractPosition.ContractReestrNumber;
			position.SourcePositionId = sourcePositionId;
			position.SubstantiationSourseId = source.Id;
			position.ContractPositionId = contractPosition.ContractPositionId;
			position.ContractLink = contractPosition.ContractLink;

			return position;
		}

		/// <summary>
		/// Добавляет методон обоснования к уже существующему(Метод различных)
		/// </summary>
		public void AddNewDiffMethodBase(SubstantiationMethodType type)
		{
			// Only an active Different method can take additional method bases. Without one the
			// call does nothing.
			var method = SubstantiationMethods.FirstOrDefault(p => p.MethodType == SubstantiationMethodType.Different && !p.IsDeleted);
			if (method != null)
			{
				// A cross-link of the requested type is reused when it already exists. Otherwise a
				// new one is built for that type.
				var res = method.DiffMethodBases.FirstOrDefault(p => p.MethodType == type);
				if (res == null)
				{
					res = new SubstantiationDiffMethodCrossLink
					{
						MethodType = type
					};
				}

				if (res.IsDeleted)
				{
					res.Revert();
				}


				// The base id is reset and the parent is set to the Different method, whether the
				// link is new or reused.
				res.DiffMethodBaseId = null;
				res.ParentId = method.Id;


				method.DiffMethodBases.Add(res);
			}
		}
		/// <summary>
		/// Удаляет позицию из обоснования
		/// </summary>
		public void DeletePlanPosition(int positionId)
		{
			// The position's source pairs are soft-deleted, and the ones that were never saved are
			// purged.
			foreach (var pair in PositionSourcePairs.Where(p => p.PositionId == positionId))
			{
				pair.Delete();
			}

			PositionSourcePairs.RemoveAll(p => p.IsNew && p.IsDeleted);
			// Position–method pairs for the position are removed outright rather than flagged.
			PositionMethodPairs.RemoveAll(p => p.SourcePositionId == positionId);
		}

		/// <summary>
		/// Создает копию текущего обоснования для работы в диалоге обосноавния
		/// </summary>
		public PriceSubstantiation CreateEditingCopy(int? methodId)
		{
			// The copy starts with only HolderId. CreationDate and the rounding settings keep
			// their defaults of null, 10 and 2.
			var res = new PriceSubstantiation { HolderId = HolderId };

			// Non-deleted pairs of every method are copied, not just those of the chosen one.
			// CommitPositionSourcePairs soft-deletes any original pair that has no match in the
			// editing list, so leaving other methods' pairs out would delete them on commit.
			res.PositionSourcePairs.AddRange(
				PositionSourcePairs.Where(p => !p.IsDeleted)
				.Select(p => p.CreateEditingCopy()));

			// Position–method pairs are copied without an IsDeleted filter.
			res.PositionMethodPairs.AddRange(
				PositionMethodPairs
				.Select(p => p.CreateEditingCopy()));
			// When methodId is null or matches no method, the copy holds no methods, sources,
			// credit periods, contract positions or Jnvlp items.
			var method = SubstantiationMethods.FirstOrDefault(p => p.Id == methodId);
			if (method != null)
			{
				res.SubstantiationMethods.Add(method.CreateEditingCopy());

				if (method.MethodType == SubstantiationMethodType.FinancialServices)
				{
					// Credit periods are copied unfiltered, so deleted ones come along too; the
					// contract position and Jnvlp copies below skip deleted items.
					res.CreditPeriods.AddRange(
					CreditPeriods.Select(p => p.CreateEditingCopy()));
				}

				foreach (var source in SubstantiationSources.Where(p => !p.IsDeleted && p.ParentId == method.Id))
				{
					res.SubstantiationSources.Add(source.CreateEditingCopy());
				}

				if (method.MethodType == SubstantiationMethodType.DrugPurchase)
				{
					res.SubstantiationContractPositions.AddRange(
					SubstantiationContractPositions.Where(p => !p.IsDeleted).Select(p => p.CreateEditingCopy()));
				}
				if (method.MethodType == SubstantiationMethodType.DrugPurchase)
				{
					res.SubstantiationJnvlpItems.AddRange(
					SubstantiationJnvlpItems.Where(p => !p.IsDeleted).Select(p => p.CreateEditingCopy()));
				}
			}

			// The new object's initializer has already created the dictionary, so the versions are
			// copied entry by entry into that instance.
			res.CurrentVersions = res.CurrentVersions ?? new Dictionary<SubstantiationMethodType, int>();
			foreach (var pair in CurrentVersions)
			{
				res.CurrentVersions.Add(pair.Key, pair.Value);
			}

			return res;
		}

		/// <summary>
		/// Вносит изменения в текущое обоснование из диалога обоснования
		/// </summary>
		public void CommitChanges(PriceSubstantiation editing)
		{
			// The copy's methods drive what is merged. Added methods are adopted and changed ones
			// are merged by Id. The type-specific child lists are committed for each method even
			// when that method itself is unchanged.
			foreach (var method in editing.SubstantiationMethods)
			{
				if (method.IsChanged)
				{
					if (method.IsAdded)
					{
						// The edited instance itself is appended, so from here on the editing copy
						// and this object share that method.
						SubstantiationMethods.Add(method);
					}
					else
					{
						SubstantiationMethods.FirstOrDefault(p => p.Id == method.Id)?.CommitChanges(method);
					}
				}

				// The method type chooses which child lists are merged: credit periods for
				// FinancialServices, and contract positions plus Jnvlp items for DrugPurchase.
				// With no methods in the copy these lists are not touched.
				if (method.MethodType == SubstantiationMethodType.FinancialServices)
				{
					CommitCreditPeriods(editing.CreditPeriods, CreditPeriods);
				}
				else if (method.MethodType == SubstantiationMethodType.DrugPurchase)
				{
					CommitContractPositions(editing.SubstantiationContractPositions, SubstantiationContractPositions);
					CommitSubstantiationJnvlpItems(editing.SubstantiationJnvlpItems, SubstantiationJnvlpItems);
				}
			}

			// Sources, position–source pairs and position–method pairs are merged for every copy,
			// whatever its methods were.
			CommitSubstantiationSources(editing.SubstantiationSources, SubstantiationSources);
			CommitPositionSourcePairs(editing.PositionSourcePairs, PositionSourcePairs);
			CommitPositionMethodPairs(editing.PositionMethodPairs, PositionMethodPairs);
		}

		/// <summary>
		/// Вносит изменения в пары позиция - метод
		/// </summary>
		private void CommitPositionMethodPairs(List<SubstantiationPosition> editing, List<SubstantiationPosition> original)
		{
			// Pairs are matched by plan position. A match merges through CommitChanges. An
			// unmatched pair is added as a new object carrying only the position and method ids.
			// Original pairs that are missing from the editing list are left as they are.
			foreach (var pair in editing)
			{
				if (original.Any(p => p.SourcePositionId == pair.SourcePositionId))
				{
					original.FirstOrDefault(
						p => p.SourcePositionId == pair.SourcePositionId)?
						.CommitChanges(pair);
				}
				else
				{
					original.Add(new SubstantiationPosition
					{
						SourcePositionId = pair.SourcePositionId,
						SubstantiationMetodId = pair.SubstantiationMetodId
					});
				}
			}
		}

		/// <summary>
		/// Вносит изменения в информацию по срокам
		/// </summary>
		private static void CommitCreditPeriods(List<CreditPeriod> editing, List<CreditPeriod> original)
		{
			// An empty editing list soft-deletes every original period. Otherwise added periods
			// are adopted, deleted ones are flagged on the original with the same Id, and the rest
			// are merged by Id. Periods whose Id matches no original are ignored.
			if (!editing.Any())
			{
				foreach (var orig in original)
				{
					orig.Delete();
				}
			}
			else
			{
				foreach (var period in editing)
				{
					if (period.IsAdded)
					{
						original.Add(period);
					}
					else if (period.IsDeleted)
					{
						original.FirstOrDefault(p => p.Id == period.Id)?.Delete();
					}
					else
					{
						original.FirstOrDefault(p => p.Id == period.Id)?.CommitChanges(period);
					}
				}
			}

			// Periods that were added and then deleted during this commit are dropped rather than
			// kept with a flag.
			original.RemoveAll(p => p.IsDeleted && p.IsNew);
		}

		/// <summary>
		/// Вносит изменения в позиции договора
		/// </summary>
		private static void CommitContractPositions(List<SubstantiationContractPosition> editing, List<SubstantiationContractPosition> original)
		{
			// Same rules as CommitCreditPeriods, applied to contract positions matched by Id.
			if (!editing.Any())
			{
				foreach (var orig in original)
				{
					orig.Delete();
				}
			}
			else
			{
				foreach (var pos in editing)
				{
					if (pos.IsAdded)
					{
						original.Add(pos);
					}
					else if (pos.IsDeleted)
					{
						original.FirstOrDefault(p => p.Id == pos.Id)?.Delete();
					}
					else
					{
						original.FirstOrDefault(k => k.Id == pos.Id)?.CommitChanges(pos);
					}
				}
			}

			original.RemoveAll(p => p.IsDeleted && p.IsNew);
		}

		/// <summary>
		/// Вносит изменения в ЖНВЛП
		/// </summary>
		private static void CommitSubstantiationJnvlpItems(List<SubstantiationJnvlpItem> editing, List<SubstantiationJnvlpItem> original)
		{
			// Same rules as CommitCreditPeriods, applied to Jnvlp items matched by Id.
			if (!editing.Any())
			{
				foreach (var orig in original)
				{
					orig.Delete();
				}
			}
			else
			{
				foreach (var pos in editing)
				{
					if (pos.IsAdded)
					{
						original.Add(pos);
					}
					else if (pos.IsDeleted)
					{
						original.FirstOrDefault(p => p.Id == pos.Id)?.Delete();
					}
					else
					{
						original.FirstOrDefault(k => k.Id == pos.Id)?.CommitChanges(pos);
					}
				}
			}

			original.RemoveAll(p => p.IsDeleted && p.IsNew);
		}

		/// <summary>
		/// Вносит изменения в цены позиций
		/// </summary>
		private static void CommitSubstantiationSources(List<SubstantiationSource> editing, List<SubstantiationSource> original)
		{
			// Only changed sources are examined, and an empty editing list deletes nothing. Added
			// sources are adopted, deleted ones are flagged and the rest are merged by Id.
			foreach (var source in editing.Where(p => p.IsChanged))
			{
				if (source.IsAdded)
				{
					original.Add(source);
				}
				else if (source.IsDeleted)
				{
					original.FirstOrDefault(p => p.Id == source.Id)?.Delete();
				}
				else
				{
					original.FirstOrDefault(k => k.Id == source.Id)?.CommitChanges(source);
				}
			}

			original.RemoveAll(p => p.IsDeleted && p.IsNew);
		}

		/// <summary>
		/// Вносит изменения в пары позиция - источник
		/// </summary>
		private static void CommitPositionSourcePairs(List<PositionSourcePair> editing, List<PositionSourcePair> original)
		{
			// Pairs are matched by position and source, not by Id. An original with no match in
			// the editing list is soft-deleted. A matched original takes the copy's deletion state
			// and values. The matched copy is then removed from the editing list, so what remains
			// afterwards are new pairs, which get appended. The caller's editing list is therefore
			// emptied of matched pairs.
			if (!editing.Any())
			{
				foreach (var orig in original)
				{
					orig.Delete();
				}
			}
			else
			{
				foreach (var originalPair in original)
				{
					var pair = editing.FirstOrDefault(
						p => p.PositionId == originalPair.PositionId && p.SourceId == originalPair.SourceId);

					if (pair == null)
					{
						originalPair.Delete();
					}
					else
					{
						if (pair.IsDeleted)
						{
							originalPair.Delete();
						}
						else if (originalPair.IsDeleted)
						{
							originalPair.Revert();
						}

						// Values are merged even into a pair that was just deleted, so its data
						// stays in step with the copy.
						originalPair.CommitChanges(pair);
						editing.Remove(pair);
					}
				}

				original.AddRange(editing);
			}
			original.RemoveAll(p => p.IsDeleted && p.IsNew);
		}

		/// <summary>
		/// Проверяет, совпадает ли метод обоснования переданной позиции с основным методом
		/// </summary>
		public bool EditMainMethodMessage(int positionId, int metodId)
		{
			// The first position–method pair decides. With no pair or a null method the result is
			// true. Otherwise it is true only when the stored id equals metodId: stored 5 with
			// metodId 5 gives true, stored 5 with metodId 7 gives false.
			var id = PositionMethodPairs.FirstOrDefault(p => p.SourcePositionId == positionId)?.SubstantiationMetodId;

			return id == null || id == metodId;
		}

		/// <summary>
		/// Возвращет цену по методу единственного источника
		/// </summary>
		private decimal? CalculateSingleBasicPrice(int positionId, SubstantiationMethodType type, int priceRounding)
		{
			// Uses the first active method of the type and only its first active source. Pair
			// prices are averaged without checking UsedInCalculation: prices 100 and 103 give
			// 101.5. No pairs gives 0. Only a missing method gives null.
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == type && !p.IsDeleted);

			if (method == null)
			{
				return null;
			}

			var source = SubstantiationSources.FirstOrDefault(p => p.ParentId == method.Id && !p.IsDeleted);

			var pairList =
				PositionSourcePairs.Where(
					p => p.PositionId == positionId && p.SourceId == source?.Id && !p.IsDeleted)
					.ToList();

			return MathUtils.Round(
				pairList.Any()
					? pairList.Count == 1
						? pairList[0].Price
						: pairList.Sum(p => p.Price) / pairList.Count
					: decimal.Zero,
				priceRounding);
		}

		/// <summary>
		/// Возвращает цену по методу сопоставимых рыночных цен
		/// </summary>
		private decimal? CalculateComparableMarketPrice(int positionId, int priceRounding)
		{
			// Minimum mode is on only when an active DrugPurchase method has CalculationType true,
			// even when the price is asked for a ComparableMarketPrice method.
			var comparableMarketPriceMethod = SubstantiationMethods.FirstOrDefault(p => !p.IsDeleted && p.MethodType == SubstantiationMethodType.DrugPurchase);
			var isMinCalculation = (comparableMarketPriceMethod?.CalculationType == true);

			// Pairs are selected by SourceType alone, so ComparableMarketPrice pairs under any
			// method contribute, but only those marked UsedInCalculation.
			var pairList =
				PositionSourcePairs.Where(
					p => p.PositionId == positionId &&
						 p.SourceType == SubstantiationSourceType.ComparableMarketPrice &&
						 p.UsedInCalculation && !p.IsDeleted)
					.ToList();
			// Prices 90, 100 and 110 give the mean 100, or 90 in minimum mode. An empty selection
			// gives 0 before rounding.
			return MathUtils.Round(
				isMinCalculation
					? pairList.Any() ? pairList.Min(p => p.Price) : decimal.Zero
					: pairList.Any()
						? pairList.Count == 1
							? pairList[0].Price
							: pairList.Sum(p => p.Price) / pairList.Count
						: decimal.Zero,
				priceRounding);
		}

		/// <summary>
		/// Возвращает цену по методу финансовых услуг
		/// </summary>
		private decimal? CalculateFinancialServicesPrice(int positionId)
		{
			// Returns null unless an active FinancialServices method exists and at least one
			// active credit period has a positive DayCount. All qualifying periods apply to every
			// pair, whichever method each period belongs to.
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == SubstantiationMethodType.FinancialServices && !p.IsDeleted);

			var creditPeriods = CreditPeriods.Where(cp => cp.DayCount > 0 && !cp.IsDeleted).ToList();

			if (method == null || !creditPeriods.Any())
			{
				return null;
			}

			var pairList =
				PositionSourcePairs.Where(
					p => p.PositionId == positionId && p.UsedInCalculation &&
						 p.SourceType == SubstantiationSourceType.FinancialServices &&
						 !p.IsDeleted)
					.ToList();

			var res = pairList.Sum(pair => CalculateFinancialServicesPrice(pair, creditPeriods, method.CreditSum)) ?? 0;
			// The per-pair interest sums are averaged over the number of pairs, so two pairs
			// yielding 9863.01 and 10000.00 give 9931.505. The result is then rounded to 2 places,
			// ignoring FinalPriceRounding.
			res = pairList.Any() ? pairList.Count == 1 ? res : res / pairList.Count : decimal.Zero;

			return MathUtils.Round(res, 2);
		}

		private decimal? CalculateFinancialServicesPrice(PositionSourcePair pair, IList<CreditPeriod> creditPeriods, decimal creditSum)
		{
			// A missing pair or an empty period list yields 0, not null.
			if (pair == null || !creditPeriods.Any())
			{
				return 0;
			}

			// Interest per period is creditSum × rate / 100 × days / days-in-year, rounded to 2
			// before summing. For 1,000,000 at 12 over 30 days: 2023 gives 3,600,000 / 365 =
			// 9863.01, and the leap year 2024 gives 9836.07.
			return creditPeriods
				.Sum(period => MathUtils
					.Round(creditSum * pair.InterestRate / 100 * period.DayCount / (DateTime.IsLeapYear(period.Year) ? 366 : 365), 2));
		}

		/// <summary>
		/// Возвращает цену по финансовым услугам для конкретного источника
		/// </summary>
		public decimal? CalculateFinancialServicesPrice(PositionSourcePair pair)
		{
			// Per-pair variant with the same guards as the position version: null without an
			// active method or qualifying periods, otherwise that pair's summed interest rounded
			// to 2.
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == SubstantiationMethodType.FinancialServices && !p.IsDeleted);

			var creditPeriods = CreditPeriods.Where(cp => cp.DayCount > 0 && !cp.IsDeleted).ToList();

			if (method == null || !creditPeriods.Any())
			{
				return null;
			}

			return MathUtils.Round(CalculateFinancialServicesPrice(pair, creditPeriods, method.CreditSum) ?? 0, 2);
		}

		/// <summary>
		/// Возвращает цену по методу Закупки лекарственных препаратов
		/// (цена договора из реестра контактов)
		/// </summary>
		private decimal? CalculateContractPrice(int positionId, int priceRounding)
		{
			// Weighted average of SubPrice by SubQuantity over the position's active contract
			// positions, computed only when at least one SubQuantity is set. (100, 2) and (130, 1)
			// give 330 / 3 = 110. A total quantity of 0 or less gives 0. With no SubQuantity at
			// all the price stays null.
			const int tradeCount = 1;
			var drugPurchase = SubstantiationMethods.FirstOrDefault(p => p.MethodType == SubstantiationMethodType.DrugPurchase && !p.IsDeleted);

			decimal? contractPrice = null;

			var selectedPositions = SubstantiationContractPositions.Where(p => p.SourcePositionId == positionId && !p.IsDeleted).ToList();
			if (selectedPositions.Any(p => p.SubQuantity != null))
			{
				var subQuantity = selectedPositions.Sum(cPos => cPos.SubQuantity ?? 0);
				contractPrice = subQuantity > 0
									? selectedPositions.Sum(cPos => (cPos.SubPrice ?? 0) * (cPos.SubQuantity ?? 0)) / subQuantity
									: decimal.Zero;
			}

			// Both branches end with the price rounded to priceRounding, and a null price stays
			// null.
			if (drugPurchase?.CalculationVersion > 0)
			{
				_ = PositionSourcePairs
					.FirstOrDefault(x => x.PositionId == positionId && !x.IsDeleted && x.SourceType == SubstantiationSourceType.Contracts)?.CoefficientApplied ?? false;
				var wholesaleCoefficient = 0;
				contractPrice = contractPrice == null
					? (decimal?)null
					: MathUtils.Round(contractPrice.Value * (1 + wholesaleCoefficient), priceRounding);
			}
			else
			{
				contractPrice = contractPrice == null
					? (decimal?)null
					: MathUtils.Round(contractPrice.Value, priceRounding);
			}

			// The coefficient comes from GetWholesaleCoefficient. It is applied as price × (1 +
			// coefficient) only when positive: 110 with 0.2 gives 132. The product is not rounded
			// again.
			var coefficient = GetWholesaleCoefficient(positionId);
			if (coefficient != null && contractPrice != null && coefficient > 0)
			{
				contractPrice *= (tradeCount + coefficient);
			}

			return contractPrice;
		}

		/// <summary>
		/// Возвращает цену метод Закупки лекарственных средств,применяе-мых для лечения заболеваний,
		/// стандарты и порядки оказания медицинской помощи по которым утверждены Министерством 
		/// здравоохранения Российской Федерации и внесены в реестр стандартов 
		/// и порядков оказания медицинской помощи, по совокупности содержащихся в них сведений 
		/// об орфанном заболевании, о применении при его лечении такого лекарственного средства 
		/// и об отсутствии заменяющего его лекарственного средства (п.3.1 15 к приказу минэконом-развития 
		/// России от 02.10.2013 №567)
		/// </summary>
		private decimal? CalculateJnvlpPrice(int positionId)
		{
			// Uses the first active Jnvlp pair's price, or null when the position has none. Under
			// version 0 the raw price is returned, and the coefficient comes in later from the
			// DrugPurchase pair in CalculateDrugPurchasePrice.
			var drugPurchase = SubstantiationMethods.FirstOrDefault(p => !p.IsDeleted && p.MethodType == SubstantiationMethodType.DrugPurchase);

			var price = PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.Jnvlp)?.Price;
			if (drugPurchase?.CalculationVersion > 0 && price != null)
			{
				var coeff = PositionSourcePairs
						   .FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.Jnvlp)
						   ?.Coefficient ?? 0;

				var coefficientApplied = PositionSourcePairs
										.FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.Jnvlp)
										?.CoefficientApplied ?? true;

				// From version 1 on, a positive coefficient multiplies the price unless
				// CoefficientApplied is false; a null flag counts as applied. 200 with 0.15 gives
				// 230. The result is not rounded here.
				price = (coeff > 0) && coefficientApplied
					? price * (1 + coeff)
					: price;
			}

			return price;
		}

		/// <summary>
		/// Возвращает референтную цену позиции, нулевая цена считается отсутствующей
		/// </summary>
		private decimal? CalculateReferencePrice(int positionId)
		{
			// The first active ReferencePrice pair supplies the price. A price of 0 is turned into
			// null so it cannot win the minimum in GetMinPrice.
			var price = PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.ReferencePrice)?.Price;

			return price == 0 ? null : price;
		}

		/// <summary>
		/// Возвращает минимальную цену среди имеющихся значений, кроме 0
		/// </summary>
		private decimal? GetMinPrice(
			decimal? comparableMarketPrice,
			decimal? contractPrice,
			decimal? jnvlpPrice,
			decimal? referencePrice,
			int priceRounding)
		{
			// A zero reference price is treated as absent here as well.
			referencePrice = referencePrice == 0 ? null : referencePrice;

			// TradeCount on the active DrugPurchase method selects the strategy: null or
			// non-positive takes the plain minimum, and a positive value picks a rank from the
			// sorted prices.
			var tradeCount = SubstantiationMethods.FirstOrDefault(p => !p.IsDeleted && p.MethodType == SubstantiationMethodType.DrugPurchase)?.TradeCount;

			decimal? price = decimal.Zero;

			if (tradeCount == null || (tradeCount <= 0))
			{
				// Missing components stand in as decimal.MaxValue so they never win. 120, null, 95
				// and 110 give 95.
				price = Math.Min(
					comparableMarketPrice ?? decimal.MaxValue,
					Math.Min(
						referencePrice ?? decimal.MaxValue,
						Math.Min(contractPrice ?? decimal.MaxValue, jnvlpPrice ?? decimal.MaxValue)));
			}
			else
			{
				var priceList = new List<decimal>();

				if (comparableMarketPrice != null)
				{
					priceList.Add(comparableMarketPrice.Value);
				}

				if (referencePrice != null)
				{
					priceList.Add(referencePrice.Value);
				}

				if (contractPrice != null)
				{
					priceList.Add(contractPrice.Value);
				}

				if (jnvlpPrice != null)
				{
					priceList.Add(jnvlpPrice.Value);
				}

				priceList.Sort();

				// The prices are sorted ascending and the zero-based index is TradeCount, falling
				// back to the largest price when the index is beyond the list. [90, 100, 120] with
				// TradeCount 1 gives 100, and with TradeCount 3 gives 120.
				price = tradeCount >= priceList.Count ? priceList.Max() : priceList[tradeCount.Value];
			}

			if (price != decimal.MinValue)
			{
				// Math.Round without a mode rounds midpoints to even, unlike the MathUtils.Round
				// calls used elsewhere.
				return Math.Round(price ?? 0, priceRounding);
			}

			return null;
		}

		private decimal? CalculateDrugPurchasePrice(int positionId)
		{
			// Discards the component prices and turns a null result into 0. ReplaceJnvlp compares
			// SubPrice with this value.
			return CalculateDrugPurchasePrice(positionId, out var comparableMarketPrice, out var contractPrice, out var jnvlpPrice, out var referencePrice, out var minPrice) ?? 0;
		}

		private decimal? CalculateDrugPurchasePrice(
			int positionId,
			out decimal? comparableMarketPrice,
			out decimal? contractPrice,
			out decimal? jnvlpPrice,
			out decimal? referencePrice,
			out decimal? minPrice)
		{
			var drugPurchase = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == SubstantiationMethodType.DrugPurchase && !p.IsDeleted);

			// The comparable-market and contract components are rounded to InterPriceRounding (10
			// by default). The Jnvlp and reference components arrive unrounded, and the minimum is
			// rounded to InterPriceRounding as well.
			comparableMarketPrice = CalculateComparableMarketPrice(positionId, InterPriceRounding);
			contractPrice = CalculateContractPrice(positionId, InterPriceRounding);
			jnvlpPrice = CalculateJnvlpPrice(positionId);
			referencePrice = CalculateReferencePrice(positionId);
			minPrice = GetMinPrice(comparableMarketPrice, contractPrice, jnvlpPrice, referencePrice, InterPriceRounding);

			var posSource =
				PositionSourcePairs.FirstOrDefault(
					p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.DrugPurchase);
			// VAT comes from the position's active DrugPurchase pair, falling back to
			// DefaultValueAddedTax.
			var nds = posSource?.ValueAddedTax ?? DefaultValueAddedTax;

			// Version 0 keeps the coefficient on the DrugPurchase pair and applies it here: a
			// minimum of 100 with coefficient 0.2 and VAT 0.1 gives 100 × 1.2 × 1.1 = 132.00. A
			// missing method counts as version 0.
			if ((drugPurchase?.CalculationVersion ?? 0) == 0)
			{
				if (minPrice == null)
				{
					return null;
				}

				var coeefficient = 1 + (posSource?.Coefficient ?? 0);
				var res = minPrice * coeefficient;

				var ndsValue = 1 + nds;
				res = res * ndsValue;

				return MathUtils.Round(res ?? 0, FinalPriceRounding);
			}

			// From version 1 on, the coefficient is already inside the contract and Jnvlp
			// components, so only VAT is added: a minimum of 120 gives 132.00, rounded to
			// FinalPriceRounding.
			if (minPrice == null)
			{
				return null;
			}
			else
			{
				var ndsValue = 1 + nds;
				var res = minPrice * ndsValue;
				return MathUtils.Round(res ?? 0, FinalPriceRounding);
			}
		}

		/// <summary>
		/// Возвращает контрактную цену с учетом ЖНВЛП
		/// </summary>
		public decimal? CalculateMainPrice(int positionId)
		{
			// The first position–method pair is used without an IsDeleted filter. A missing pair
			// or a null method id leaves mainMethod null, and the overload below then returns 0.
			var methodId = PositionMethodPairs.FirstOrDefault(p => p.SourcePositionId == positionId)?.SubstantiationMetodId;
			var mainMethod = SubstantiationMethods.FirstOrDefault(p => p.Id == methodId);

			return CalculateMainPrice(positionId, mainMethod);
		}

		/// <summary>
		/// Возвращает контрактную цену с учетом ЖНВЛП
		/// </summary>
		public decimal? CalculateMainPrice(int positionId, SubstantiationMethod mainMethod)
		{
			decimal? res = decimal.Zero;

			// The price is 0 unless the position has an active pair under an active source of the
			// main method, so a method without data for this position contributes nothing.
			if (mainMethod == null ||
				!PositionSourcePairs.Any(p =>
					!p.IsDeleted &&
					p.PositionId == positionId &&
					SubstantiationSources.Any(
						s => !s.IsDeleted &&
							 s.ParentId == mainMethod.Id &&
							 s.Id == p.SourceId)))
			{
				res = decimal.Zero;
			}
			else
			{
				res = CalculatePrice(positionId, mainMethod, out _, out _, out _, out _, out _);
			}

			// A null from CalculatePrice becomes 0, so callers receive 0 rather than null.
			return res ?? 0;
		}

		/// <summary>
		/// Возвращает цену для заданного метода обоснования
		/// </summary>
		/// <remarks>
		/// Нельзя переходить на этот метод, т.к. в случае разницы цен по беспаспортному лекарству
		/// нужно работать не с конкретным методом, а с основным методом обоснования по позиции
		/// </remarks>
		public decimal? CalculatePrice(int positionId, SubstantiationMethod method, out decimal? comparableMarketPrice, out decimal? contractPrice, out decimal? jnvlpPrice, out decimal? referencePrice, out decimal? minPrice)
		{
			decimal? res = null;

			// All component outputs start null and are filled only by the DrugPurchase branch.
			minPrice = referencePrice = jnvlpPrice = contractPrice = comparableMarketPrice = null;

			// The calculator is chosen by method type. FinancialServices rounds to 2 and
			// ComparableMarketPrice to FinalPriceRounding. Every other type goes to the
			// single-source average, which looks up the first active method of the same type
			// rather than using the instance passed in.
			if (method.MethodType == SubstantiationMethodType.FinancialServices)
			{
				res = CalculateFinancialServicesPrice(positionId);
			}
			else if (method.MethodType == SubstantiationMethodType.ComparableMarketPrice)
			{
				res = CalculateComparableMarketPrice(positionId, FinalPriceRounding);
			}
			else if (method.MethodType == SubstantiationMethodType.DrugPurchase)
			{
				res = CalculateDrugPurchasePrice(positionId, out comparableMarketPrice, out contractPrice, out jnvlpPrice, out referencePrice, out minPrice);
			}
			else
			{
				res = CalculateSingleBasicPrice(positionId, method.MethodType, FinalPriceRounding);
			}

			// Null results from the calculators are reported as 0.
			return res ?? 0;
		}

		/// <summary>
		/// Изменяет версии ГОСТ-ов
		/// </summary>
		public void ChangeVersion(
			SubstantiationMethodType methodType,
			int newCalculationVersion)
		{
			// Only the first method of the given type is considered, and anything other than
			// DrugPurchase leaves everything unchanged, including the stored version.
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == methodType);

			if (method != null && method.MethodType == SubstantiationMethodType.DrugPurchase)
			{
				// Moving from version 1 to 0 moves the coefficient onto each active DrugPurchase
				// pair, taken from the position's Jnvlp pair, or from its Contracts pair when the
				// Jnvlp pair has none. The loop then clears the coefficient on Contracts and Jnvlp
				// pairs, deleted ones included. This matches where GetWholesaleCoefficient reads
				// it under each version.
				if (newCalculationVersion == 0 && method.CalculationVersion == 1)
				{
					foreach (var pair in
						PositionSourcePairs.Where(p => !p.IsDeleted && p.SourceType == SubstantiationSourceType.DrugPurchase))
					{
						var coeff = PositionSourcePairs.FirstOrDefault(p =>
							p.PositionId == pair.PositionId && !p.IsDeleted &&
							p.SourceType == SubstantiationSourceType.Jnvlp)?.Coefficient ??
									  PositionSourcePairs.FirstOrDefault(p =>
										  p.PositionId == pair.PositionId && !p.IsDeleted &&
										  p.SourceType == SubstantiationSourceType.Contracts)?.Coefficient;


						pair.Coefficient = coeff;

						foreach (var sourcePair in PositionSourcePairs.Where(p =>
							p.PositionId == pair.PositionId &&
							(p.SourceType == SubstantiationSourceType.Contracts ||
							 p.SourceType == SubstantiationSourceType.Jnvlp)))
						{
							sourcePair.Coefficient = null;
						}
					}
				}
				else if (newCalculationVersion == 1 && method.CalculationVersion == 0)
				{
					//Пошли на такое, чтобы была возможность сбросить версию ГОСТа
					foreach (var pair in
						PositionSourcePairs.Where(p => !p.IsDeleted &&
													   p.SourceType == SubstantiationSourceType.DrugPurchase &&
													   (p.Coefficient ?? 0) != 0))
					{
						foreach (var sourcePair in
							PositionSourcePairs.Where(p =>
								p.PositionId == pair.PositionId &&
								(p.SourceType == SubstantiationSourceType.Contracts ||
								 p.SourceType == SubstantiationSourceType.Jnvlp)))
						{
							sourcePair.Coefficient = pair.Coefficient;
						}
						pair.Coefficient = null;
					}
				}

				// Every other transition, such as 1 to 1 or 0 to 2, only records the new version
				// and moves no coefficients.
				method.CalculationVersion = newCalculationVersion;
			}
		}

		/// <summary>
		/// The first DrugPurchase method is used even when it is deleted. From version 1 on, the
		/// Jnvlp pair's coefficient is preferred and the Contracts pair's is the fallback. Under
		/// version 0 the DrugPurchase pair is read, and that lookup does not skip deleted pairs.
		/// Null means no coefficient was found.
		/// </summary>
		public decimal? GetWholesaleCoefficient(int positionId)
		{
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == SubstantiationMethodType.DrugPurchase);

			decimal? res = null;

			if (method?.CalculationVersion > 0)
			{
				res = PositionSourcePairs.FirstOrDefault(p =>
						  p.PositionId == positionId && !p.IsDeleted &&
						  p.SourceType == SubstantiationSourceType.Jnvlp)?.Coefficient
					  ??
					  PositionSourcePairs.FirstOrDefault(p =>
						  p.PositionId == positionId && !p.IsDeleted &&
						  p.SourceType == SubstantiationSourceType.Contracts)?.Coefficient;
			}
			else
			{
				res = PositionSourcePairs.FirstOrDefault(p =>
					p.PositionId == positionId && p.SourceType == SubstantiationSourceType.DrugPurchase)?.Coefficient;
			}

			return res;
		}

		/// <summary>
		/// The pairs are picked the same way as in GetWholesaleCoefficient. A missing pair or a
		/// null flag counts as applied, so only an explicit false returns false.
		/// </summary>
		public bool GetCoefficientApplied(int positionId)
		{
			var method = SubstantiationMethods.FirstOrDefault(p =>
				p.MethodType == SubstantiationMethodType.DrugPurchase);

			bool? res = true;

			if (method?.CalculationVersion > 0)
			{
				res = PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.Jnvlp)?.CoefficientApplied
					  ?? PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId && !p.IsDeleted && p.SourceType == SubstantiationSourceType.Contracts)?.CoefficientApplied;
			}
			else
			{
				res = PositionSourcePairs.FirstOrDefault(p => p.PositionId == positionId && p.SourceType == SubstantiationSourceType.DrugPurchase)?.CoefficientApplied;
			}

			return res == null || res.Value;
		}



		/// <summary>
		/// Применяет временные данные
		/// </summary>
		public void ApplyChanges()
		{
			// ApplyChanges runs on every item of all seven lists, deleted items included.
			foreach (var method in SubstantiationMethods)
			{
				method.ApplyChanges();
			}

			foreach (var source in SubstantiationSources)
			{
				source.ApplyChanges();
			}

			foreach (var pair in PositionSourcePairs)
			{
				pair.ApplyChanges();
			}

			foreach (var pair in PositionMethodPairs)
			{
				pair.ApplyChanges();
			}

			foreach (var period in CreditPeriods)
			{
				period.ApplyChanges();
			}

			foreach (var pair in SubstantiationContractPositions)
			{
				pair.ApplyChanges();
			}

			foreach (var pair in SubstantiationJnvlpItems)
			{
				pair.ApplyChanges();
			}
		}

		/// <summary>
		/// Заполняет данные ЖНВЛП по позиции плана-графика
		/// </summary>
		/// <param name="position"></param>
		public void ReplaceJnvlp(ISubstantiationPosition position)
		{
			// Without an active DrugPurchase method nothing changes, and no position–method pair
			// is created.
			var method = SubstantiationMethods.FirstOrDefault(p => p.MethodType == SubstantiationMethodType.DrugPurchase && !p.IsDeleted);

			if (method == null)
			{
				return;
			}

			// GetPositionMethodPair adds a pair when the position has none, so the assignments
			// below always have a target.
			var positionMethod = GetPositionMethodPair(position.Id);

			if (position.DrugPurchase)
			{
				// A drug position makes DrugPurchase its main method and gets a DrugPurchase pair.
				// It gets a Jnvlp pair only when it has Jnvlp data; otherwise an existing Jnvlp
				// pair is soft-deleted. Missing sources are created on demand.
				positionMethod.SubstantiationMetodId = method.Id;

				AddPositionToSource(position, method, SubstantiationSourceType.DrugPurchase);

				if (position.HasJnvlp)
				{
					AddPositionToSource(position, method, SubstantiationSourceType.Jnvlp);
				}
				else
				{
					DeletePositionSourcePair(method.Id, SubstantiationSourceType.Jnvlp, position.Id);
				}

				// Only when this parameter is false is the reference price kept in sync from the
				// position.
				if (Parameters.Instance["UseEditableReferencePrice"] == false)
				{
					var posSource = AddPositionToSource(position, method, SubstantiationSourceType.ReferencePrice);

					if (posSource != null)
					{
						if (posSource?.Price != position.ReferencePrice)
						{
							posSource.Price = position.ReferencePrice ?? 0;

							// After the reference price changes the drug price is recomputed, and
							// SubPrice is replaced when it differs. A null price arrives as 0.
							if (position.SubPrice != CalculateDrugPurchasePrice(position.Id))
							{
								position.SubPrice = CalculateDrugPurchasePrice(position.Id);
							}
						}
					}
				}

			}
			else
			{
				// A non-drug position loses its main method, and its Jnvlp and ReferencePrice
				// pairs under the DrugPurchase method are soft-deleted. The DrugPurchase pair is
				// kept.
				positionMethod.SubstantiationMetodId = null;

				DeletePositionSourcePair(method.Id, SubstantiationSourceType.Jnvlp, position.Id);
				DeletePositionSourcePair(method.Id, SubstantiationSourceType.ReferencePrice, position.Id);
			}
		}

		/// <summary>
		/// Creates the source when missing and returns the position's active pair under it.
		/// GetPositionSourcePair ignores deleted pairs, but AddPositionSourcePair matches them too,
		/// so a previously deleted pair is revived here and its price reset to 0.
		/// </summary>
		private PositionSourcePair AddPositionToSource(ISubstantiationPosition position, SubstantiationMethod method, SubstantiationSourceType sourceType, bool usedInCalculation = true)
		{
			var source = GetSubstantiationSource(method.Id, sourceType, true);
			var pair = GetPositionSourcePair(position.Id, source?.Id);

			if (pair == null && source != null)
			{
				pair = AddPositionSourcePair(position.Id, source.Id, usedInCalculation);
				pair.Price = 0;
			}
			return pair;
		}

		/// <summary>
		/// Only active sources match. With addSource set, a missing source is created through
		/// AddSource, which gives it a new negative id.
		/// </summary>
		private SubstantiationSource GetSubstantiationSource(int methodId, SubstantiationSourceType sourceType, bool addSource)
		{
			var source = SubstantiationSources.FirstOrDefault(p => p.SourceType == sourceType && p.ParentId == methodId && !p.IsDeleted);

			if (addSource && source == null)
			{
				source = AddSource(methodId, sourceType);
			}
			return source;
		}

		/// <summary>
		/// Nothing is created here. When the source or the active pair is absent the call does
		/// nothing.
		/// </summary>
		private void DeletePositionSourcePair(int methodId, SubstantiationSourceType sourceType, int positionId)
		{
			var source = GetSubstantiationSource(methodId, sourceType, false);
			if (source != null)
			{
				GetPositionSourcePair(positionId, source.Id)?.Delete();
			}
		}

		/// <summary>
		/// Deleted pairs are skipped. With a null sourceId no pair can match, since pairs are
		/// always added with an int source id.
		/// </summary>
		private PositionSourcePair GetPositionSourcePair(int positionId, int? sourceId)
		{
			return PositionSourcePairs.FirstOrDefault(
				p => !p.IsDeleted &&
					 p.PositionId == positionId &&
					 p.SourceId == sourceId);
		}

		/// <summary>
		/// Заполняет данные мед.изделия по позиции плана-графика
		/// </summary>
		/// <param name="position"></param>
		public void ReplaceMedicalDevice(ISubstantiationPosition position)
		{
			// A DifferentMedicalDevice method is created on demand only for a position that has a
			// medical device. When there is no such method and no device, nothing changes.
			var method =
				SubstantiationMethods.FirstOrDefault(
					p => p.MethodType == SubstantiationMethodType.DifferentMedicalDevice && !p.IsDeleted);

			if (method == null && position.HasMedicalDevice)
			{
				method = AddMethod(SubstantiationMethodType.DifferentMedicalDevice,
					"Иной метод (Метод в соответствии с ч.22 ст.22 44-ФЗ)");
			}

			if (method == null)
			{
				return;
			}

			var source = SubstantiationSources.FirstOrDefault(
				p => p.SourceType == SubstantiationSourceType.SingleBasicSource && p.ParentId == method.Id && !p.IsDeleted);

			var pair = PositionSourcePairs.FirstOrDefault(
				p => !p.IsDeleted && p.PositionId == position.Id && p.SourceId == source?.Id);

			var positionMethod = GetPositionMethodPair(position.Id);

			// With a device, the position gets a SingleBasicSource under the method (created if
			// missing), the method as its main method, and a pair whose price is
			// MedicalDevicePrice or 0.
			if (position.HasMedicalDevice)
			{
				if (source == null)
				{
					source = AddSource(method.Id, SubstantiationSourceType.SingleBasicSource);
				}

				positionMethod.SubstantiationMetodId = method.Id;

				if (pair == null)
				{
					pair = AddPositionSourcePair(position.Id, source.Id, true);
				}

				pair.Price = position.MedicalDevicePrice ?? 0;
			}
			else
			{
				// Without a device the main method is cleared and the active pair is soft-deleted.
				// The method and its source remain even when no position uses them.
				positionMethod.SubstantiationMetodId = null;

				if (pair != null)
				{
					pair.Delete();
				}
			}
		}

		/// <summary>
		/// Обработка изменения позиции плана графика
		/// </summary>
		/// <param name="position"></param>
		public void UpdateByPosition(ISubstantiationPosition position)
		{
			// Positions are updated automatically only when SystemUUID.IsValdarixRepublic is true.
			if (SystemUUID.IsValdarixRepublic)
			{
				// Non-drug positions go to the medical-device handling, which also removes device
				// data the position no longer has. Drug positions go to ReplaceJnvlp.
				if (!position.DrugPurchase)
				{
					ReplaceMedicalDevice(position);
				}
				else
				{
					ReplaceJnvlp(position);
				}
			}
		}

		/// <summary>
		/// Заменяет идентификатор заказчика
		/// </summary>
		/// <param name="newId">Новый идентификатор</param>
		/// <param name="oldId">Старый идентификатор</param>
		public void ChangeHolderId(int newId, int oldId)
		{
			// Every method and source takes newId whatever HolderId it held before.
			foreach (var method in SubstantiationMethods)
			{
				method.HolderId = newId;
			}

			foreach (var source in SubstantiationSources)
			{
				source.HolderId = newId;
			}
		}

		/// <summary>
		/// Заменяет идентификатор позиции плана-графика
		/// </summary>
		/// <param name="newId">Новый идентификатор</param>
		/// <param name="oldId">Старый идентификатор</param>
		public void ChangeSourcePositionId(int newId, int oldId)
		{
			// Rewrites every reference to the plan position across pairs, contract positions,
			// Jnvlp items and position–method pairs, deleted items included.
			foreach (var pair in PositionSourcePairs)
			{
				if (pair.PositionId == oldId)
				{
					pair.PositionId = newId;
				}
			}

			foreach (var pos in SubstantiationContractPositions)
			{
				if (pos.SourcePositionId == oldId)
				{
					pos.SourcePositionId = newId;
				}
			}

			foreach (var pos in SubstantiationJnvlpItems)
			{
				if (pos.SourcePositionId == oldId)
				{
					pos.SourcePositionId = newId;
				}
			}

			foreach (var pos in PositionMethodPairs)
			{
				if (pos.SourcePositionId == oldId)
				{
					pos.SourcePositionId = newId;
				}
			}
		}

		/// <summary>
		/// Заменяет идентификатор источника обоснования
		/// </summary>
		/// <param name="newId">Новый идентификатор</param>
		/// <param name="oldId">Старый идентификатор</param>
		public void ChangeSubstantiationSourceId(int newId, int oldId)
		{
			// Renames the source itself and every pair, contract position and Jnvlp item that
			// points at it.
			foreach (var subsource in SubstantiationSources)
			{
				if (subsource.Id == oldId)
				{
					subsource.Id = newId;
				}
			}

			foreach (var pair in PositionSourcePairs)
			{
				if (pair.SourceId == oldId)
				{
					pair.SourceId = newId;
				}
			}

			foreach (var pos in SubstantiationContractPositions)
			{
				if (pos.SubstantiationSourseId == oldId)
				{
					pos.SubstantiationSourseId = newId;
				}
			}

			foreach (var pos in SubstantiationJnvlpItems)
			{
				if (pos.SubstantiationSourseId == oldId)
				{
					pos.SubstantiationSourseId = newId;
				}
			}
		}

		/// <summary>
		/// Заменяет идентификатор метода обоснования
		/// </summary>
		/// <param name="newId">Новый идентификатор</param>
		/// <param name="oldId">Старый идентификатор</param>
		public void ChangeSubstantiationMethodId(int newId, int oldId)
		{
			// Renames the method and the references held by sources and position–method pairs.
			foreach (var method in SubstantiationMethods)
			{
				if (method.Id == oldId)
				{
					method.Id = newId;
				}
			}

			foreach (var source in SubstantiationSources)
			{
				if (source.ParentId == oldId)
				{
					source.ParentId = newId;
				}
			}

			foreach (var pos in PositionMethodPairs)
			{
				if (pos.SubstantiationMetodId == oldId)
				{
					pos.SubstantiationMetodId = newId;
				}
			}
		}

		/// <summary>
		/// Проверяет наличие обоснования у позиции плана-графика
		/// </summary>
		public bool AnyPositionSubstantiation(int positionId)
		{
			// Only active pairs count, so a position whose pairs were all deleted reports false.
			return PositionSourcePairs.Any(p => !p.IsDeleted && p.PositionId == positionId);
		}

		/// <summary>
		/// Возвращает список Id позиций, используемых в методе
		/// </summary>
		public List<int> GetPositionByMethod(SubstantiationMethod method)
		{
			// Collects positions that have an active pair under any active source of the method,
			// with each position listed once even when it appears under several sources.
			var res = new List<int>();

			foreach (var source in SubstantiationSources.Where(p => !p.IsDeleted && p.ParentId == method.Id))
			{
				res.AddRange(PositionSourcePairs.Where(p => !p.IsDeleted && p.SourceId == source.Id).Select(p => p.PositionId));
			}

			return res.Distinct().ToList();
		}

		/// <summary>
		/// Возвращает список Id позиций, используемых в методе
		/// </summary>
		public List<int> GetPositionByMethod(int methodId)
		{
			// Same collection as the overload above, keyed by the method id directly.
			var res = new List<int>();

			foreach (var source in SubstantiationSources.Where(p => !p.IsDeleted && p.ParentId == methodId))
			{
				res.AddRange(PositionSourcePairs.Where(p => !p.IsDeleted && p.SourceId == source.Id).Select(p => p.PositionId));
			}

			return res.Distinct().ToList();
		}

		/// <summary>
		/// Возвращает список Id позиций, для которых метод является главным
		/// </summary>
		public List<int> GetPositionByMainMethod(int methodId)
		{
			var res = new List<int>();

			// Only active position–method pairs count, and Distinct removes repeated positions.
			res.AddRange(PositionMethodPairs.Where(p => !p.IsDeleted && p.SubstantiationMetodId == methodId).Select(x => x.SourcePositionId));

            return res.Distinct().ToList();
		}

		/// <summary>
		/// Возвращает список методов обоснования, привязанных к позиции плана-графика
		/// </summary>
		public List<int> GetMethodByPlanPosition(int positionId, bool calc)
		{
			//При изменении метода по умолчанию, то метод может быть еще не привязан к позиции
			//Проверяем главный метод обоснования
			if (calc)
			{
				// With calc set, the main method ids come straight from the position–method pairs,
				// without IsDeleted filtering. Otherwise the result holds the active methods that
				// have an active UsedInCalculation pair for the position under one of their active
				// sources.
				return
					PositionMethodPairs.Where(
						p => p.SourcePositionId == positionId &&
							 p.SubstantiationMetodId != null)
						.Select(p => p.SubstantiationMetodId ?? 0).ToList();
			}
			return SubstantiationMethods.Where(m => !m.IsDeleted)
				.Where(method => SubstantiationSources
					.Any(s => !s.IsDeleted && s.ParentId == method.Id && PositionSourcePairs
						.Any(p => p.UsedInCalculation && !p.IsDeleted && p.SourceId == s.Id && p.PositionId == positionId)))
				.Select(method => method.Id).ToList();
		}

		/// <summary>
		/// Возвращает тип основного метода обоснования по позиции
		/// </summary>
		public SubstantiationMethodType GetPositionMainMethodType(int? positionId)
		{
			// Returns Undetermined when the position has no active main-method pair, or when its
			// method id matches no method.
			var mainMethodId = PositionMethodPairs.FirstOrDefault(p => p.SourcePositionId == positionId && !p.IsDeleted)?.SubstantiationMetodId;
			return SubstantiationMethods.FirstOrDefault(sm => sm.Id == mainMethodId)?.MethodType ?? SubstantiationMethodType.Undetermined;
		}

		/// <summary>
		/// Отключает закупку лекарств и проставляет мед.изделия
		/// </summary>
		public void ResetDrugPurchase(List<ISubstantiationPosition> positions)
		{
			// The DrugPurchase method and everything under it are deleted first, so the
			// medical-device pass below starts without drug data.
			DeleteMethod(SubstantiationMethodType.DrugPurchase);

			// The medical-device method is added only when some active position has a device.
			// ReplaceMedicalDevice then runs for every active position, which also clears
			// positions that have no device.
			if (positions.Any(p => !p.IsDeleted && p.HasMedicalDevice))
			{
				AddMethod(SubstantiationMethodType.DifferentMedicalDevice,
						  "Иной метод (Метод в соответствии с ч.22 ст.22 44-ФЗ)");

				foreach (var position in positions.Where(p => !p.IsDeleted))
				{
					ReplaceMedicalDevice(position);
				}
			}
		}

		/// <summary>
		/// Заполняет цены ЖНВЛП
		/// </summary>
		public void SetDrugPurchase(List<ISubstantiationPosition> positions)
		{
			// ToList takes a snapshot because DeleteMethod removes methods that were added and
			// then deleted from SubstantiationMethods. Enumerating the live list while it shrinks
			// would throw InvalidOperationException.
			foreach (var method in
				SubstantiationMethods.ToList().Where(p => p.MethodType != SubstantiationMethodType.DrugPurchase))
			{
				DeleteMethod(method.MethodType);
			}
			// AddMethod revives a deleted DrugPurchase method or keeps an active one instead of
			// adding a second.
			AddMethod(SubstantiationMethodType.DrugPurchase, "Метод, установленный приказом Минздрава России от 19.12.2019 №1064н");

			if (SystemUUID.IsValdarixRepublic)
			{
				foreach (var position in positions.Where(p => !p.IsDeleted))
				{
					ReplaceJnvlp(position);
				}
			}
		}

		/// <summary>
		/// Копирует информацию на позицию плана графика
		/// </summary>
		public void CopyPosition(ISubstantiationPosition original, ISubstantiationPosition copy)
		{
			// Pairs are snapshotted because AddPositionSourcePair appends to PositionSourcePairs,
			// and adding to a list while enumerating it throws.
			var positionSourcePairs = new List<PositionSourcePair>();
			positionSourcePairs.AddRange(
				PositionSourcePairs.Where(p => p.PositionId == original.Id && !p.IsDeleted));

			foreach (var srcPair in positionSourcePairs)
			{
				var pair = AddPositionSourcePair(copy.Id, srcPair.SourceId, srcPair.UsedInCalculation);
				// The new pair takes the original's values, and PositionId is assigned afterwards
				// so the copy stays attached to the new position.
				pair.CommitChanges(srcPair);
				pair.PositionId = copy.Id;
			}

			var contractPositions = new List<SubstantiationContractPosition>();
			contractPositions.AddRange(
				SubstantiationContractPositions.Where(p => p.SourcePositionId == original.Id && !p.IsDeleted));
			foreach (var contractPosition in contractPositions)
			{
				// Contract positions are re-added under the new position through
				// AddContractPosition, which reuses any entry that already matches on the plan
				// position and ContractPositionId.
				var pos = AddContractPosition(copy.Id, contractPosition);
				pos.CommitChanges(contractPosition);
				pos.SourcePositionId = copy.Id;
			}

			var jnvlpPositions = new List<SubstantiationJnvlpItem>();
			jnvlpPositions.AddRange(
				SubstantiationJnvlpItems.Where(p => p.SourcePositionId == original.Id && !p.IsDeleted));
			foreach (var pos in jnvlpPositions)
			{
				// Jnvlp items are copied by JnvlpId only. AddJnvlpItem fills in the source and id.
				var item = AddJnvlpItem(copy.Id, pos.JnvlpId);
				item.SourcePositionId = copy.Id;
			}

			// GetPositionMethodPair creates missing pairs on both sides, so the copy ends up with
			// the original's main method, or null.
			GetPositionMethodPair(copy.Id).SubstantiationMetodId = GetPositionMethodPair(original.Id).SubstantiationMetodId;
		}

		/// <summary>
		/// Возвращает пару Позиция - Метод обоснования, при необходимости добавляя ее в обоснование
		/// </summary>
		public SubstantiationPosition GetPositionMethodPair(int positionId)
		{
			// A missing pair is created with a null method, so the result is never null. A pair is
			// matched even when it is flagged as deleted.
			if (PositionMethodPairs.All(p => p.SourcePositionId != positionId))
			{
				PositionMethodPairs.Add(new SubstantiationPosition { SourcePositionId = positionId, SubstantiationMetodId = null });
			}

			return PositionMethodPairs.FirstOrDefault(p => p.SourcePositionId == positionId);
		}

		/// <summary>
		/// Возвращает признак, что для позиции обоснованы некоторые из ТРУ выбранного метода также и в справочнике "Реестр исполнительных договоров"
		/// </summary>
		public bool GetWithoutPurchase(int positionId)
		{
			// True when the position has no active contract positions.
			return !SubstantiationContractPositions.Any(p => !p.IsDeleted && p.SourcePositionId == positionId);
		}

        public static bool IsVirtualSubstantiationSource(SubstantiationSourceType type) => false;

        #region Строительство

        // Коды вида работ и вида документа метода обоснования (значения в коде не приведены)
        private enum DeliveryWorkType { ProductsAndWorks }

        private enum DocumentType { ProjectCostEstimate }

        /// <summary>
        /// Проверяет совместимость видов работ и методов обоснования НМЦ
        /// </summary>
        public bool TestDeliveryWorkType(int? deliveryWorkType)
        {
            // ProductsAndWorks is the enum's first member, so it converts to 0. The check fails
            // only for that work type when an active ProjectCostEstimate method has
            // MethodSudTypeId equal to ProjectCostEstimate, which is also 0. A null
            // deliveryWorkType never equals 0, so it passes.
            return ((deliveryWorkType != (int)DeliveryWorkType.ProductsAndWorks) ||
                (!SubstantiationMethods.Any(p => !p.IsDeleted &&
                                                  p.MethodType == SubstantiationMethodType.ProjectCostEstimate &&
                                                  p.MethodSudTypeId == (int)DocumentType.ProjectCostEstimate)));
        }
        #endregion

        public void UpdateSubstantiationPositionPrice(ISubstantiationPosition position, bool applySubstantiationPrice)
        {
            // SubPrice is always refreshed, and gets 0 when there is no main method. The
            // position's own price is set only when applySubstantiationPrice is true.
            var substantiationPrice = CalculateMainPrice(position.Id);
            position.SubPrice = substantiationPrice;
            if (applySubstantiationPrice)
            {
                position.SetPrice(substantiationPrice ?? 0);
            }
        }

        public void UpdateSubstantiationPositionCache(ISubstantiationPosition position)
        {
            var allMethods = GetMethodByPlanPosition(position.Id, false);
            // One method shows its name. For an empty list FirstOrDefault yields 0, so the name is
            // empty unless some method has Id 0. Two or more methods show a count text such as "3
            // методов обоснования НМЦ".
            position.SubstantiationName =
                allMethods.Count <= 1
                    ? SubstantiationMethods.FirstOrDefault(p => p.Id == allMethods.FirstOrDefault())?.MethodTypeName ?? string.Empty
                    : $"{allMethods.Count} методов обоснования НМЦ";

            // The main-method name uses the position–method pairs, so it can differ from the list
            // above when the main method has no priced pairs.
            var usedMethods = GetMethodByPlanPosition(position.Id, true);
            position.MainSubstantiationName =
                usedMethods.Count <= 1
                    ? SubstantiationMethods.FirstOrDefault(p => p.Id == usedMethods.FirstOrDefault())?.MethodTypeName ?? string.Empty
                    : $"{usedMethods.Count} методов обоснования НМЦ";
        }

        public bool TestDrugPurchase(
            bool drugPurchase)
        {
            // True only when the active methods consist of DrugPurchase alone. Any active method
            // of another type gives false, and so does having no active methods.
            if (!SubstantiationMethods.Any(p => p.MethodType != SubstantiationMethodType.DrugPurchase && !p.IsDeleted))
            {
                return SubstantiationMethods.Any(p => p.MethodType == SubstantiationMethodType.DrugPurchase && !p.IsDeleted);
            }

            return false;
        }

        public void UpdateByDrugPurchaseType(
            bool drugPurchase, List<ISubstantiationPosition> positions)
        {
            // Drug methods are set up only when the holder is a drug purchaser and the parameter
            // allows it. In every other case the drug method is reset, including a drug purchaser
            // with the parameter off.
            if (drugPurchase && Parameters.Instance["AutoSubstantiationByDrugPurchase"]
                )
            {
                SetDrugPurchase(positions);
            }
            else
            {
                ResetDrugPurchase(positions);
            }
        }

        public IEnumerable<int> GetSubstantiationMethodIds(bool isDeleted)
        {
            return SubstantiationMethods.Where(p => p.IsDeleted == isDeleted).Select(p => p.Id);
        }

        public bool MethodContains(int argId)
        {
            return SubstantiationMethods.Any(p => p.Id == argId && !p.IsDeleted);
        }

        public bool MethodContains(SubstantiationMethodType mtype)
        {
            return SubstantiationMethods.Any(p => p.MethodType == mtype && !p.IsDeleted);
        }

        public void SubstantiationUpdateByHolder(
            bool holderDrugPurchase, List<ISubstantiationPosition> positions)
        {
            // The method set is rebuilt only when it is not already DrugPurchase alone. The
            // display names are then refreshed for every position in the list, deleted ones
            // included.
            if (!TestDrugPurchase(holderDrugPurchase))
            {
                UpdateByDrugPurchaseType(holderDrugPurchase, positions);
            }
            foreach (var pos in positions)
            {
                this.UpdateSubstantiationPositionCache(pos);
            }
        }

        public bool AnySubstantiationMethod()
        {
            return SubstantiationMethods.Any(p => !p.IsDeleted);
        }

        public int GetActualVersion(SubstantiationMethodType methodType)
        {
            // A CurrentVersions entry wins. Otherwise the version of the first method of that type
            // is used, even when that method is deleted, and 0 when there is none.
            var method = SubstantiationMethods.FirstOrDefault(p => p.MethodType == methodType);
            if (!CurrentVersions.ContainsKey(methodType))
            {
                return method?.CalculationVersion ?? 0;
            }

            return CurrentVersions[methodType];
        }

		public static PriceSubstantiation NewPriceSubstantiation(SubstantiationMethodType methodType)
		{
			var res = new PriceSubstantiation();
			res.SubstantiationMethods = res.SubstantiationMethods ?? new List<SubstantiationMethod>();
			 // With an empty list GetMethodNextId gives -1, so the single method gets id -1 and an
			 // empty name.
			 res.AddMethod(methodType, "");
			return res;
		}

        public SubstantiationMethod GetOrCreateMethod(
           SubstantiationMethodType methodType, string name)
        {
            // An active method of the type is returned when present. Otherwise a new one is built
            // but not added to the list, so each call without a match returns a separate instance
            // with the same next id.
            return SubstantiationMethods.FirstOrDefault(p => !p.IsDeleted && p.MethodType == methodType) ??
                   CreateNewSubstantiationMethod(GetMethodNextId(), methodType, name);
        }

        public IEnumerable<SubstantiationSource> GetSources(int methodId, SubstantiationSourceType sourceType = SubstantiationSourceType.Undetermined)
        {
            // The queries are deferred, so they reflect the lists as they are when the caller
            // enumerates them.
            if (sourceType == SubstantiationSourceType.Undetermined)
            {
                return SubstantiationSources.Where(p => !p.IsDeleted && p.ParentId == methodId);
            }
            return SubstantiationSources.Where(p => !p.IsDeleted && p.ParentId == methodId && p.SourceType == sourceType);
        }

        public IEnumerable<PositionSourcePair> GetPositionSourcePairs(int? sourceId)
        {
            return PositionSourcePairs.Where(p => !p.IsDeleted && p.SourceId == sourceId);
        }

        public IEnumerable<PositionSourcePair> GetPositionSourcePairs(IEnumerable<int> sourceIds)
        {
            // sourceIds is enumerated once per pair, so an expensive or one-shot sequence should
            // be materialized by the caller.
            return PositionSourcePairs.Where(p => !p.IsDeleted && sourceIds.Contains(p.SourceId));
        }

        public bool HasMainAnotherMethod(int methodId, int positionId)
        {
            // True when the position has an active pair pointing anywhere other than methodId,
            // including a pair whose method is null.
            return PositionMethodPairs.Any(p => !p.IsDeleted && p.SourcePositionId == positionId && p.SubstantiationMetodId != methodId);
        }

        public IEnumerable<SubstantiationContractPosition> GetContractPositions()
        {
            return SubstantiationContractPositions.Where(p => !p.IsDeleted);
        }

        public IEnumerable<SubstantiationJnvlpItem> GetJnvlpItems()
        {
            return SubstantiationJnvlpItems.Where(p => !p.IsDeleted);
        }

        public void SetMainMethod(int positionId, int methodId, bool isMainMethod)
        {
            // Making a method main removes the position's other method pairs outright and adds one
            // for this method when it is missing, leaving exactly one pair per position. Unsetting
            // removes the pair for this method only.
            if (isMainMethod)
            {
                // убираем все основные методы для позиции
                PositionMethodPairs.RemoveAll(p => p.SourcePositionId == positionId && p.SubstantiationMetodId != methodId);
                if (PositionMethodPairs.FirstOrDefault(p => p.SourcePositionId == positionId && p.SubstantiationMetodId == methodId) == null)
                {
                    PositionMethodPairs.Add(new SubstantiationPosition
                    {
                        SourcePositionId = positionId,
                        SubstantiationMetodId = methodId
                    });
                }
            }
            else
            {
                PositionMethodPairs.RemoveAll(p => p.SourcePositionId == positionId && p.SubstantiationMetodId == methodId);
            }
        }

        /// <summary>
        /// Every pair under the source is flagged, including pairs that were already deleted.
        /// Unsaved pairs are purged, then the source itself is flagged and purged if it was never
        /// saved.
        /// </summary>
        public void DeleteSource(int sourceId)
        {
            foreach (var pair in PositionSourcePairs.Where(p => p.SourceId == sourceId))
            {
                pair.Delete();
            }
            PositionSourcePairs.RemoveAll(p => p.IsNew && p.IsDeleted);
            SubstantiationSources.FirstOrDefault(p => p.Id == sourceId)?.Delete();
            SubstantiationSources.RemoveAll(p => p.IsDeleted && p.IsNew);
        }

        public SubstantiationJnvlpItem AddJnvlpItem(int positionId, int jnvlpId)
        {
            // The first Jnvlp source anywhere in the list is used. Without one nothing is added
            // and null is returned. A deleted source is revived.
            var source = SubstantiationSources.FirstOrDefault(p => p.SourceType == SubstantiationSourceType.Jnvlp);

            if (source == null)
            {
                return null;
            }

            if (source.IsDeleted)
            {
                source.Revert();
            }

            var id = SubstantiationJnvlpItems.Any() ? SubstantiationJnvlpItems.Min(p => p.Id) - 1 : -1;
            id = id > 0 ? -1 : id;

            // Items are keyed by plan position and JnvlpId. A match keeps its own id and is
            // revived instead of duplicated.
            var item = SubstantiationJnvlpItems.FirstOrDefault(p => p.SourcePositionId == positionId && p.JnvlpId == jnvlpId);
            if (item != null)
            {
                id = item.Id;
                item.Revert();
            }
            else
            {
                item = new SubstantiationJnvlpItem
                {
                    SourcePositionId = positionId,
                    JnvlpId = jnvlpId,
                    SubstantiationSourseId = source.Id
                };
                SubstantiationJnvlpItems.Add(item);
            }

            item.Id = id;

            return item;
        }

        /// <summary>
        /// Добавляет/обновляет кэш цен
        /// </summary>
        public void AddPriceCache()
        {
            // Price caches are kept only for active DrugPurchase, ComparableMarketPrice and
            // FinancialServices methods. Each of these gets a PriceCache source, created on
            // demand, holding one pair per position that the method uses.
            foreach (var method in SubstantiationMethods.Where(m => !m.IsDeleted))
            {
                if (method.MethodType == SubstantiationMethodType.DrugPurchase ||
                    method.MethodType == SubstantiationMethodType.ComparableMarketPrice ||
                    method.MethodType == SubstantiationMethodType.FinancialServices)
                {
                    // The positions are collected before the cache source is fetched, and pairs
                    // already under an existing cache source count toward them.
                    var positions = GetPositionByMethod(method.Id);
                    var pcSubstantiationSource = GetSubstantiationSource(method.Id, SubstantiationSourceType.PriceCache, true);
                    foreach (var position in positions)
                    {
                        decimal? value = null;
                        if (method.MethodType == SubstantiationMethodType.DrugPurchase)
                        {
                            // For DrugPurchase the comparable-market component is cached at
                            // InterPriceRounding, not the full drug price.
                            value = CalculateComparableMarketPrice(position, InterPriceRounding);
                        }
                        else if (method.MethodType == SubstantiationMethodType.ComparableMarketPrice)
                        {
                            value = CalculateComparableMarketPrice(position, FinalPriceRounding); 
                        }
                        else if (method.MethodType == SubstantiationMethodType.FinancialServices)
                        {
                            value = CalculateFinancialServicesPrice(position); 
                        }
                        // A null value is cached as 0. New cache pairs are created with
                        // UsedInCalculation false. Existing ones are revived and their price
                        // overwritten, and their flag is left unchanged.
                        AddPositionSourcePair(position, pcSubstantiationSource.Id, false, value ?? 0);
                    }
                    if (method.MethodType == SubstantiationMethodType.ComparableMarketPrice || method.MethodType == SubstantiationMethodType.FinancialServices)
                    {
                        // For ComparableMarketPrice and FinancialServices, cache pairs whose
                        // position is not in the collected list are soft-deleted, and unsaved ones
                        // are purged. DrugPurchase caches are not pruned.
                        foreach (var pair in PositionSourcePairs.Where(p => p.SourceId == pcSubstantiationSource.Id && !positions.Contains(p.PositionId)))
                        {
                            pair.Delete();
                        }
                        PositionSourcePairs.RemoveAll(p => p.IsNew && p.IsDeleted);
                    }
                }
            }
        }
	}
}
