/*
 * Models one candidate's application: registration data, candidate identity, the approval
 * decision, attached documents, access rejection reasons and two nested objects, Offer and
 * OfferItog, to which several properties simply forward. Most setters pass the incoming and the
 * current value to SetState before storing the new one. The Allowed and CandidateId setters also
 * track decision changes or mark Offer as changed. Delete, ApplyChanges, SetUnchangedState and
 * IsChanged cascade from the cover to Offer, OfferItog, the document list and the reject list.
 * Write and Read share one binary layout in which optional values carry a leading presence flag,
 * so the two must always change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages.Covers2022
{
	public class CandidateCover2022 : BaseDataClass, ICloneable, ICandidateCover
	{
		/// <summary>
		/// Backing fields for the tracked properties; each setter passes SetState the new value and
		/// the value still held here, so a field must not be overwritten before that call.
		/// </summary>
		private DateTime? _registryDate;
		private string _registryNumber;
		private bool _russianProductOrigin;
		private bool _allowed;
		private string _resume;
		private int _stageId;
		private bool _fromEtp;

		/// <summary>
		/// Starts at -1 and keeps it until a caller sets it or Read loads the stored value.
		/// </summary>
		public int CandidateToCompAccessId { get; set; } = -1;

		public List<BaseIdDataClass<int>> CandidateToCompAccessRejects { get; set; } = new();

		#region Свойства

		/// <summary>
		/// Идентификатор объекта
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Номер предложение
		/// </summary>
		private string _identityNumber = string.Empty;

		/// <summary>
		/// Признак изменения решения по заявке
		/// </summary>
		public bool CoverResultChanged { get; private set; }

		/// <summary>
		/// Дата регистрации заявки
		/// </summary>
		public DateTime? RegistryDate
		{
			get => _registryDate;
			set
			{
				SetState(value, _registryDate);
				_registryDate = value;
			}
		}

		/// <summary>
		/// Номер предложения для регистрации
		/// </summary>
		public string RegistryNumber
		{
			get => _registryNumber;
			set
			{
				SetState(value, _registryNumber);
				_registryNumber = value;
			}
		}

		/// <summary>
		/// Признак российского происхождения продукции
		/// </summary>
		public bool RussianProductOrigin
		{
			get => _russianProductOrigin;
			set
			{
				SetState(value, _russianProductOrigin);
				_russianProductOrigin = value;
			}
		}

		/// <summary>
		/// Заметка, которую вводит оператор для предложения
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// Заявка одобрена
		/// </summary>
		public bool Allowed
		{
			get => _allowed;
			set
			{
				SetState(value, _allowed);
				if (_allowed != value)
				{
					// The flag flips on each real change rather than being set, so changes that
					// return to the starting value cancel out: false to true sets it, and true
					// back to false clears it again, while assigning the same value leaves it
					// alone.
					CoverResultChanged = !CoverResultChanged;
				}

				_allowed = value;
			}
		}

		/// <summary>
		/// Статус согласования заявки на закупку
		/// </summary>
		public string AllowedStatus
		{
			// These properties store nothing of their own and read or write Offer directly, so
			// Offer must be non-null; each constructor leaves one in place.
			get => Offer.OfferStatus;
			set => Offer.OfferStatus = value;
		}

		/// <summary>
		/// Предложенная цена
		/// </summary>
		public decimal OfferPrice
		{
			get => Offer.Price;
			set => Offer.Price = value;
		}

		/// <summary>
		/// Дата и время голосования
		/// </summary>
		public DateTime? OfferDate
		{
			get => Offer.OfferDate;
			set => Offer.OfferDate = value;
		}

		/// <summary>
		/// Решение о признании заявки состоятельной
		/// </summary>
		public string Resume
		{
			get => _resume;
			set
			{
				SetState(value, _resume);
				_resume = value;
			}
		}

		/// <summary>
		/// Сообщение пользователю по результатам рассмотрения решения
		/// </summary>
		public string OfferResume
		{
			get => Offer.Resume;
			set => Offer.Resume = value;
		}

		/// <summary>
		/// Оценка рейтинга предложения [1..100]
		/// </summary>
		public int? Rating
		{
			get => Offer.Rating;
			set => Offer.Rating = value;
		}

		/// <summary>
		/// Признак итогового этапа голосования (1) или первоначального (0)
		/// </summary>
		public int StageId
		{
			get => _stageId;
			set
			{
				SetState(value, _stageId);
				_stageId = value;
			}
		}

		/// <summary>
		/// Признак заявки на закупку, сформированной РТС ЭТП
		/// </summary>
		public bool FromEtp
		{
			get => _fromEtp;
			set
			{
				SetState(value, _fromEtp);
				_fromEtp = value;
			}
		}

		/// <summary>
		/// Итоговое сообщение пользователю
		/// </summary>
		public string OfferItogResume
		{
			// Forwards to OfferItog in the same way, so OfferItog must be non-null when this is
			// used.
			get => OfferItog.Resume;
			set => OfferItog.Resume = value;
		}

		/// <summary>
		/// Итог: статус предложение
		/// </summary>
		public string OfferItogStatus
		{
			get => OfferItog.Status;
			set => OfferItog.Status = value;
		}

		/// <summary>
		/// Any non-zero stage counts as final, so both 1 and 2 give "Итоговые" and only 0 gives
		/// "Первоначальные".
		/// </summary>
		public string StageName => StageId != 0 ? "Итоговые" : "Первоначальные";

		#endregion

		/// <summary>
		/// A cover counts as new either by row state or by a negative Id, so a cover read back with
		/// a negative Id is still new even if its row state says otherwise.
		/// </summary>
		public bool IsNew => RowState == DataRowState.Added || Id < 0;
		public bool IsDeleted => RowState == DataRowState.Deleted;

		public CandidateCover2022()
		{
			RowState = DataRowState.Added;

			Offer = new CandidateCoverOffer2022();
			OfferItog = new OfferItog2022();
		}

		public CandidateCover2022(int id, string registryNumber, DateTime? registryDate, string note, 
			int? candidateId, string candidateName, string addressLegal, bool allowed,
			int candidateToCompAccessReject, string resume, decimal offerPrice,
			string allowedStatus, int offerReject, string offerResume, int raiting, DateTime offerDate,
			List<BaseIdDataClass<int>> preferencesId = null, List<BaseIdDataClass<int>> offerRejects = null,
			List<BaseIdDataClass<int>> candidateToCompAccessRejects = null)
		{
			// Offer and OfferItog are created first because the setters below forward to Offer,
			// and the CandidateId setter calls Offer.SetChanged.
			Offer = new CandidateCoverOffer2022();
			OfferItog = new OfferItog2022();

			Offer.PreferencesId = preferencesId ?? new List<BaseIdDataClass<int>>();
			
			Id = id;
			CandidateId = candidateId;
			CandidateName = candidateName;
			AddressLegal = addressLegal;
			RegistryNumber = registryNumber;
			RegistryDate = registryDate;
			Note = note;
			Allowed = allowed;
			AllowedStatus = allowedStatus;
			CandidateToCompAccessRejects = candidateToCompAccessRejects ?? new List<BaseIdDataClass<int>>();
			
			Offer.Price = offerPrice;
			Resume = resume;
			OfferResume = offerResume;
			Rating = raiting;
			OfferDate = offerDate;
			// Row state is set last, after all the setters have passed their values through
			// SetState, so the new cover ends up Added.
			RowState = DataRowState.Added;
		}

		public CandidateCover2022(Stream stream)
		{
			// Offer and OfferItog already exist from the property initializers when Read runs, so
			// the CandidateId setter inside Read has an Offer to mark.
			Read(stream);
		}
		public CandidateCover2022(BinaryReader bw)
		{
			Read(bw);
		}

		private int? _candidateId;
		public int? CandidateId
		{
			get => _candidateId;
			set
			{
				// The old value is captured before storing so Offer.SetChanged runs only on a real
				// change: setting 5 over 5 skips it, while null to 5 calls it.
				var old = CandidateId;
				SetState(value, _candidateId);
				_candidateId = value;
				if (old != value)
				{
					Offer.SetChanged();
				}
			}
		}

		private string _candidateName;
		public string CandidateName
		{
			// A null name reads back as the placeholder text, so callers never see null here.
			get => _candidateName ?? "(не назначен)";
			set
			{
				SetState(value, _candidateName);
				_candidateName = value;
			}
		}

		private string _addressLegal;
		public string AddressLegal
		{
			get => _addressLegal;
			set
			{
				SetState(value, _addressLegal);
				_addressLegal = value;
			}
		}

		public string IdentityNumber
		{
			get => _identityNumber;
			set
			{
				SetState(value, _identityNumber);
				_identityNumber = value;
			}
		}

		public void SetCandidate(int candidateId, string candidateName, string addressLegal)
		{
			CandidateId = candidateId;
			CandidateName = candidateName;
			AddressLegal = addressLegal;
		}
		/// <summary>
		/// Private backing store for DocumentsCollection; DeleteDocument and SetUnchangedState use
		/// it directly, and it holds the same list as the public property.
		/// </summary>
		List<CandidateCoverDocument2022> _documents { get; set; } = new List<CandidateCoverDocument2022>();
		public List<CandidateCoverDocument2022> DocumentsCollection
		{
			get => _documents;
			set
			{
				SetState(value, _documents);
				_documents = value;
			}
		}

		/// <summary>
		/// Предложение по заявке
		/// </summary>
		public CandidateCoverOffer2022 Offer { get; set; } = new CandidateCoverOffer2022();

		/// <summary>
		/// Итоговый
		/// </summary>
		public OfferItog2022 OfferItog { get; set; } = new OfferItog2022();

		public void AddDocument(CandidateCoverDocument2022 document)
		{
			DocumentsCollection.Add(document);
		}

		public void DeleteDocument(CandidateCoverDocument2022 document)
		{
			// A document already persisted is kept and marked deleted so the deletion still
			// applies on save, while an unsaved document is simply dropped from the list.
			if (!document.IsNew)
			{
				document.SetDeleted();
			}
			else
			{
				_documents.Remove(document);
			}
		}

		/// <summary>
		/// Изменения в статусе предложения
		/// </summary>
		public bool ResultChanged => CoverResultChanged
					|| (Offer?.StatusChanged ?? false)
					|| (OfferItog?.StatusChanged ?? false);

		public override bool Equals(object obj)
		{
			// Equality rests on Id alone, so two different unsaved covers that share an Id compare
			// equal, and a non-cover argument gives null, which never equals an int.
			return (obj as CandidateCover2022)?.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id;
		}

		public object Clone()
		{
			// MemberwiseClone is shallow, so the two lists are copied into new instances but still
			// share their items, while Offer and OfferItog get their own clones.
			var cover2022 = (CandidateCover2022)MemberwiseClone();
			cover2022.CandidateToCompAccessRejects = new List<BaseIdDataClass<int>>(CandidateToCompAccessRejects);
			cover2022.DocumentsCollection = new List<CandidateCoverDocument2022>(DocumentsCollection);
			cover2022.Offer = (CandidateCoverOffer2022) Offer?.Clone();
			cover2022.OfferItog = (OfferItog2022) OfferItog?.Clone();
			// The DocumentsCollection setter just above goes through SetState, so the source row
			// state is assigned again afterwards.
			cover2022.RowState = RowState;
			return cover2022;
		}

		public override string ToString()
		{
			return $"[{RegistryDate}] {RegistryNumber}";
		}

		public override void Delete()
		{
			base.Delete();
			// Unsaved documents and rejects are removed outright, and only the remaining persisted
			// items are marked deleted; the reject list follows the same rule below.
			DocumentsCollection.RemoveAll(x => x.IsNew);
			DocumentsCollection.ForEach(x => x.Delete());
			Offer?.Delete();
			OfferItog?.Delete();

			CandidateToCompAccessRejects.RemoveAll(x => x.IsNew);
			CandidateToCompAccessRejects.ForEach(x => x.Delete());
		}

		public override void ApplyChanges()
		{
			// The decision flag is cleared before the cascade, so once changes are applied a later
			// Allowed change starts counting from the new baseline.
			CoverResultChanged = false;
			base.ApplyChanges();
            Offer?.ApplyChanges();
			OfferItog?.ApplyChanges();

            CandidateToCompAccessRejects?.ForEach(x => x.ApplyChanges());
            DocumentsCollection?.ForEach(x => x.ApplyChanges());
		}

		public override void SetUnchangedState()
		{
			base.SetUnchangedState();
			Offer?.SetUnchangedState();
			OfferItog?.SetUnchangedState();

            CandidateToCompAccessRejects?.ForEach(x => x.SetUnchangedState());
            _documents?.ForEach(x=>x.SetUnchangedState());
        }

		/// <summary>
		/// The cover counts as changed when its own row state is not Unchanged or when any
		/// document, reject, Offer or OfferItog is changed.
		/// </summary>
		public override bool IsChanged => RowState != DataRowState.Unchanged
			|| DocumentsCollection.Any(x => x.IsChanged)
			|| (Offer?.IsChanged ?? false)
			|| (OfferItog?.IsChanged ?? false)
            || (CandidateToCompAccessRejects?.Any(x => x.IsChanged) ?? false);

		public sealed override void Read(Stream stream)
        {
         	var r = new BinaryReader(stream);
			Read(r);
        }
		public sealed override void Read(BinaryReader br)
        {
            // Row state is read first to match the layout but applied only at the end, because
            // every setter called during the read goes through SetState.
            var rowState = (DataRowState) br.ReadInt32();
            Id = br.ReadInt32();
            CandidateToCompAccessId = br.ReadInt32();
            // Each presence flag mirrors Write; when it is false the value is left as it was, so a
            // cover without a candidate keeps CandidateId null.
            if (br.ReadBoolean())
            {
                CandidateId = br.ReadInt32();
                CandidateName = br.ReadString();
                AddressLegal = br.ReadString();
            }
            RegistryNumber = br.ReadString();
            FromEtp = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                // The date is stored as ticks only, so the value read back has
                // DateTimeKind.Unspecified whatever kind was written.
                RegistryDate = new DateTime(br.ReadInt64());
            }
            RussianProductOrigin = br.ReadBoolean();
            Allowed  = br.ReadBoolean();
            CoverResultChanged = br.ReadBoolean();

            if (br.ReadBoolean())
            {
                Resume = br.ReadString();
            }
            StageId = br.ReadInt32();
            if (br.ReadBoolean())
            {
                Note = br.ReadString();
            }
            IdentityNumber = br.ReadString();
            if (br.ReadBoolean())
            {
                // When the flag is false the Offer or OfferItog created by the initializer is
                // kept, so the property is not null after a read.
                Offer = new CandidateCoverOffer2022(br);
            }
            if (br.ReadBoolean())
            {
                OfferItog = new OfferItog2022(br);
            }

            CandidateToCompAccessRejects = GetCollectionFromStream<BaseIdDataClass<int>>(br);
            DocumentsCollection = GetCollectionFromStream<CandidateCoverDocument2022>(br);
            RowState = rowState;
        }

        public override void Write(Stream stream)
        {
	        var bwr = new BinaryWriter(stream);
	        Write(bwr);
        }

        public override void Write(BinaryWriter bw)
        {
            bw.Write((int)RowState);
            bw.Write(Id);
            bw.Write(CandidateToCompAccessId);
            bw.Write(CandidateId != null);
            if (CandidateId != null)
            {
                bw.Write(CandidateId.Value);
                // Values go through the getters, so a null name is written as the placeholder text
                // and reads back as that text.
                bw.Write(CandidateName ?? string.Empty);
                bw.Write(AddressLegal ?? string.Empty);
            }
            bw.Write(RegistryNumber ?? string.Empty);
            bw.Write(FromEtp);
            bw.Write(RegistryDate != null);
            if (RegistryDate != null)
            {
                bw.Write(RegistryDate.Value.Ticks);
            }
            bw.Write(RussianProductOrigin);
            bw.Write(Allowed);
            bw.Write(CoverResultChanged);
            // Resume is written only when non-empty, so an empty string comes back as null after a
            // round trip, while Note keeps an empty string because only null is skipped.
            bw.Write(!string.IsNullOrEmpty(Resume));
            if (!string.IsNullOrEmpty(Resume))
            {
                bw.Write(Resume);
            }
            bw.Write(StageId);
            bw.Write(Note != null);
            if (Note != null)
            {
                bw.Write(Note);
            }
            bw.Write(IdentityNumber ?? string.Empty);
            bw.Write(Offer != null);
            if (Offer != null)
            {
                Offer.Write(bw);
            }
            bw.Write(OfferItog != null);
            if (OfferItog != null)
            {
                OfferItog.Write(bw);
            }
            
            SetCollectionToStream(CandidateToCompAccessRejects, bw);
            SetCollectionToStream(DocumentsCollection, bw);
        }

        public void ClearCoverRejects()
        {
	        // Clears the access rejects on their own, with the same rule as Delete: unsaved ones
	        // are dropped and persisted ones are marked deleted.
	        CandidateToCompAccessRejects.RemoveAll(x => x.IsNew);
	        CandidateToCompAccessRejects.ForEach(x => x.Delete());
        }

	}
}
