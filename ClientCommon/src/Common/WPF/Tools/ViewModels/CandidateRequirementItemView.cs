/*
 * Presents one reference requirement as a checkable list item. Its checked state mirrors whether a
 * matching CandidateRequirement, found by Id, is held from a shared list. Checking finds or
 * creates that entry, and unchecking removes or marks it deleted and also unchecks sub-items.
 * Content and Foundation edit the held entry directly. Under SystemUUID.IsZensaVia, the check
 * command unchecks the other items in the given collection and in the parent's SubRequirements,
 * then copies this item's texts into the parent.
 */
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Velvotra.Common.WPF.Tools.ViewModels
{
	public class CandidateRequirementItemView : DependencyObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Stored on each requirement that AddCandidateRequirement creates.
		/// </summary>
		private int _parentObjectId;
		private CandidateReferenceRequirement _item;
		private CandidateRequirement _requirement;
		/// <summary>
		/// The caller's list, changed in place: entries are added, revived, removed or marked
		/// deleted here.
		/// </summary>
		private List<CandidateRequirement> _requirements;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

		public ObservableCollection<CandidateRequirementItemView> SubRequirements { get; set; }

		public string RequirementName { get { return _item?.RequirementName; } }
		public string ShortName { get { return _item?.ShortName; } }
		public string Description { get { return _item?.Description; } }

		/// <summary>
		/// These flags depend on IsChecked, so Checked and Unchecked raise their notifications by
		/// hand.
		/// </summary>
		public bool VisibilityFoundation { get { return NeedFoundation && IsChecked; } }
		public bool VisibilityDescription { get { return IsChecked && !string.IsNullOrEmpty(Description); } }
		public bool VisibilityDescriptionToolTip { get { return !IsChecked && !string.IsNullOrEmpty(Description); } }
		public bool NeedFoundation { get { return _item?.NeedFoundation == true; } }
		public string Foundation
		{
			get { return _requirement?.Foundation; }
			set 
			{
				// While unchecked there is no entry to hold the edit, so the value is dropped and
				// no notification is raised.
				if (_requirement != null)
				{
					_requirement.Foundation = value;
					OnPropertyChanged("Foundation");
				}
			}
		}
	

		private bool _isPermitForThatPlacingWayCode;
		public bool IsPermitForThatPlacingWayCode
		{
			get
			{
				return  _isPermitForThatPlacingWayCode;
			}
			set
			{
				_isPermitForThatPlacingWayCode = value;
				OnPropertyChanged("IsPermitForThatPlacingWayCode");
			}
		}

		public string Content
		{
			get { return _requirement?.Content; }
			set 
			{
				if (_requirement != null)
				{
					_requirement.Content = value;
					OnPropertyChanged("Content");
				}
			}
		}

		public bool IsChecked
		{
			// Because the constructor matches by Id, an item whose entry is already in the list
			// starts out checked.
			get { return _requirement != null; }
			set
			{
				if (value)
					Checked();
				else
					Unchecked();
			}
		}
		public bool IsVisible { get; set; } = true;

		public bool IsEnabled { get; set; } = true;
		private ICommand _requirementCheckCommand;

		public CandidateRequirementItemView(List<CandidateRequirement> requirements, int parentObjectId, CandidateReferenceRequirement item)
		{
			_requirements = requirements;
			_requirement = _requirements.FirstOrDefault(p => p.Id == item.Id);
			_item = item;
			_parentObjectId = parentObjectId;
		}

		protected virtual void Checked()
		{
			// The entry is assigned before the notifications so that bound getters read the new
			// state.
			_requirement = AddCandidateRequirement(_item);
			OnPropertyChanged("IsChecked");
			OnPropertyChanged("VisibilityFoundation");
			OnPropertyChanged("VisibilityDescription");
			OnPropertyChanged("VisibilityDescriptionToolTip");
		}

		protected virtual void Unchecked()
		{
			RemoveCandidateRequirement(_item);
			// Unchecking cascades: each checked sub-item runs its own Unchecked, removing its
			// entry and unchecking its own sub-items in turn.
			if(SubRequirements != null)
				foreach (var item in SubRequirements.Where(p => p.IsChecked))
					item.IsChecked = false;

			_requirement = null;
			OnPropertyChanged("IsChecked");
			OnPropertyChanged("VisibilityFoundation");
			OnPropertyChanged("VisibilityDescription");
			OnPropertyChanged("VisibilityDescriptionToolTip");
		}

		/// <summary>
		/// Выделить\снять выделения с элемента
		/// </summary>
		public ICommand RequirementCheckCommand
		{
			get
			{
				// Created once. The parameter is cast to the item collection, and any other type
				// becomes null.
				_requirementCheckCommand = _requirementCheckCommand ?? new RelayCommand(obj => RequirementCheck(obj as ObservableCollection<CandidateRequirementItemView>));
				return _requirementCheckCommand;
			}
		}

		protected void RequirementCheck(ObservableCollection<CandidateRequirementItemView> candidateRequirementItemViews)
		{
			// Acts only when this item is checked at the moment the command runs.
			if (SystemUUID.IsZensaVia && IsChecked)
			{
				// Every item except this one and its parent is unchecked, so only this branch
				// stays selected in the collection.
				foreach (var item in candidateRequirementItemViews.Where(p => p.Id != Id && p.Id != ParentId))
				{
					if (item.IsChecked)
						item.Unchecked();
				}

				var parentItem = candidateRequirementItemViews.FirstOrDefault(p => p.Id == ParentId);

				if (parentItem != null)
				{
					foreach (var item in parentItem.SubRequirements.Where(p => p.Id != Id))
					{
						if (item.IsChecked)
							item.Unchecked();
					}

					// The separator is added only when both texts are non-empty. For example, "A"
					// and "B" give "A; ", a newline, then "B", while an empty text leaves the
					// other on its own.
					var isCheck = !string.IsNullOrEmpty(_item.AdditionalRequirements) && !string.IsNullOrEmpty(_item.SupportingDocuments);

					// Through the Content setter this is stored only if the parent is checked.
					parentItem.Content = (parentItem.Content = _item.AdditionalRequirements) + (isCheck ? $"; {Environment.NewLine}": "") + _item.SupportingDocuments;
					parentItem.Foundation = _item.LegalAct;
				}
			}
		}

		public long? Id
		{
			get { return _item.Id; }
		}

		public long? ParentId
		{
			get { return _item?.ParentId; }
		}

		private CandidateRequirement AddCandidateRequirement(CandidateReferenceRequirement item)
		{
			// Looking up by Id first means re-checking reuses an entry rather than adding a
			// duplicate. A found entry is undeleted, and a new one gets the parent id and New()
			// before it joins the list.
			var result = _requirements.FirstOrDefault(p => p.Id == item.Id);
			if (result == null)
			{
				result = item.CreateNewRequirement();
				result.ParentObjectId = _parentObjectId;
				result.New();
				_requirements.Add(result);
			}
			else
				result.SetUndeleteState();

			return result;
		}

		private void RemoveCandidateRequirement(CandidateReferenceRequirement item)
		{
			var requirement = _requirements.FirstOrDefault(p => p.Id == item.Id);
			if (requirement != null)
			{
				// Unsaved entries are dropped outright. Others stay in the list, marked by
				// Delete().
				if (requirement.IsNew)
					_requirements.Remove(requirement);
				else
					requirement.Delete();
			}
		}
	}
}
