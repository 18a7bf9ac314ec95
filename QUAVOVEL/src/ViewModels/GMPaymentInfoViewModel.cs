/*
 * Holds the user's saved payment cards for display and runs fetch, delete and set-default requests
 * against the account service off the UI thread. Each public method starts a Task.Run worker that
 * calls a private async counterpart; that counterpart raises a busy flag through the main thread,
 * calls the service, logs any exception and clears the flag. The worker then applies the result to
 * Cards on the main thread and runs the caller's success callback there, or posts the failure
 * callback. Fetch and delete share IsLoading as their guard, while set-default uses IsSaving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	class GMPaymentInfoViewModel : GMBaseViewModel
	{
		/// <summary>
		/// Replaced only through the setter; UpdateCards and DeleteCard change it in place, so
		/// observers see item-level add and remove events.
		/// </summary>
		ObservableCollection<GMCreditCardViewModel> cards;
		public ObservableCollection<GMCreditCardViewModel> Cards {
			get { return cards; }
			set {
				if (cards != value)
				{
					cards = value;
					NotifyPropertyChanged("Cards");
				}
			}
		}
			
		bool isSaving;
		public bool IsSaving
		{
			get { return isSaving; }
			set
			{
				if (isSaving != value)
				{
					isSaving = value;
					NotifyPropertyChanged("IsSaving");
				}
			}
		}

		bool isEmpty;
		public bool IsEmpty
		{
			get { return isEmpty; }
			set
			{
				if(isEmpty != value)
				{
					isEmpty = value;
					NotifyPropertyChanged("IsEmpty");
				}
			}
		}

		/// <summary>
		/// Computed on read and raises no notice of its own; the NotifyChangesManual override
		/// raises "Cards" so bindings read it again.
		/// </summary>
		public bool HasData { get { return Cards != null && Cards.Count > 0; } }
		/// <summary>
		/// Null when the list is empty or no card is marked. FetchCards seeds IsSelected from
		/// IsDefault, and SetNewDefaultCard leaves exactly one card marked.
		/// </summary>
		public GMCreditCardViewModel SelectedCardVM
		{
			get
			{
				if (Cards == null || Cards.Count == 0) return null;

				return Cards.FirstOrDefault((arg) => arg.IsSelected);
			}
		}

		public GMPaymentInfoViewModel()
		{
			Cards = new ObservableCollection<GMCreditCardViewModel>();
		}

		/// <summary>
		/// Merges by Card.Id. Ids only in newData are appended, ids only in Cards are removed, and
		/// ids in both keep the existing view model instance and only get a change notification.
		/// </summary>
		void UpdateCards(IEnumerable<GMCreditCardViewModel> newData)
		{
			var toInsert = new List<GMCreditCardViewModel>();
			var toRemove = new List<GMCreditCardViewModel>();
			var toNotifyChange = new List<GMCreditCardViewModel>();
			foreach (var viewModel in newData)
			{
				GMCreditCardViewModel existingCard = Cards.FirstOrDefault((c) => c.Card.Id == viewModel.Card.Id);
				if (existingCard == null)
				{
					toInsert.Add(viewModel);
				}
				else
				{
					toNotifyChange.Add(existingCard);
				}
			}
	
			foreach (var existingCard in Cards)
			{
				if(newData.FirstOrDefault((c) => c.Card.Id == existingCard.Card.Id) == null)
				{
					toRemove.Add(existingCard);
				}
			}   

			//IsEmpty may change when Cards change, so it needs to be set before
			IsEmpty = Cards.Count - toRemove.Count + toInsert.Count <=0;
			// The count set above is the final size. For example, 3 cards with 3 removed and 0
			// inserted gives 0, so IsEmpty is true; with 1 inserted it gives 1, so IsEmpty is
			// false.
			foreach(var ins in toInsert)
			{
				Cards.Add(ins);
			}

			// Removal matches by reference on the existing instances collected above.
			foreach (var del in toRemove)
			{
				Cards.Remove(del);
			}

			// Existing entries are refreshed last, once list membership is final.
			foreach(var change in toNotifyChange)
			{
				change.NotifyChangesManual();
			}
		}

		public void FetchCards(Action successCallback, Action failureCallback)
		{
			// Returns without calling either callback while a fetch or delete is running.
			if (IsLoading)
				return;

			Task.Run(async delegate
			{
				// GetCards yields null when the service threw, which routes control to
				// failureCallback.
				var result = await GetCards();

				if (result != null)
				{
					Device.BeginInvokeOnMainThread(() =>
					                               {
						// IsSelected mirrors the server's IsDefault flag, so the default card
						// starts selected.
						var viewModels = result.Select((c) => new GMCreditCardViewModel(c) {IsSelected = c.IsDefault});
						UpdateCards(viewModels);
						if (successCallback != null)
							successCallback();
					});
				}
				else
				{
					if (failureCallback != null)
						Device.BeginInvokeOnMainThread(failureCallback);
				}

			});
		}

		/// <summary>
		/// Returns the service's list, or null on exception. IsLoaded becomes true even after a
		/// failure, and both flag changes are posted to the main thread rather than applied at
		/// once.
		/// </summary>
		async Task<List<GMCreditCard>> GetCards()
		{
			List<GMCreditCard> result = null;
			Device.BeginInvokeOnMainThread(() => IsLoading = true);
			try
			{
				var service = new GMAccountService();
				var r = await service.GetCards();
				result = r;

			}
			catch (Exception e)
			{
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Payment error", "Unable to fetch cards: {0}", e);
			}

			Device.BeginInvokeOnMainThread(() =>
			                               {
				IsLoading = false;
				IsLoaded = true;
			});

			return result;
		}

		/// <summary>
		/// Shares the IsLoading guard with FetchCards, so a delete is ignored while a fetch runs,
		/// and a fetch is ignored while a delete runs.
		/// </summary>
		public void DeleteCard(int cardId, Action successCallback, Action failureCallback)
		{
			if (IsLoading)
				return;

			Task.Run(async delegate
			{
				var result = await DeleteCard(cardId);
				//this will be executed on an utility thread in that reason main thread invokations are necessary
				if (result)
				{
					Device.BeginInvokeOnMainThread(() =>
					                               {
						GMCreditCardViewModel v = Cards.FirstOrDefault((c) => c.Card.Id==cardId);
						// An id missing from Cards leaves the list unchanged, yet success is still
						// reported.
						if (v != null)
						{
							Cards.Remove(v);
						}
						IsEmpty = Cards.Count==0;
						if (successCallback != null)
							successCallback();
					});

				}
				else
				{
					if (failureCallback != null)
						Device.BeginInvokeOnMainThread(failureCallback);
				}

			});
		}

		/// <summary>
		/// True only when the service call finished without throwing.
		/// </summary>
		async Task<bool> DeleteCard(int cardID)
		{
			bool success = false;
			Device.BeginInvokeOnMainThread(() => IsLoading = true);
			try
			{
				var service = new GMAccountService();
				await service.DeleteCard(cardID);
				success = true;

			}
			catch (Exception e)
			{
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Payment error", "Unable to delete card: {0}", e);
			}
			Device.BeginInvokeOnMainThread(() => IsLoading = false);

			return success;
		}

		/// <summary>
		/// Matches by Id, so selectedCard may be a different instance from the one held in Cards.
		/// Each card view model is notified, then this one, so that HasData and SelectedCardVM are
		/// read again.
		/// </summary>
		void SetNewDefaultCard(GMCreditCard selectedCard)
		{
			foreach (var cardVM in Cards)
			{
				if (cardVM.Card.Id == selectedCard.Id)
				{
					cardVM.Card.IsDefault = true;
					cardVM.IsSelected = true;
				}
				else
				{
					cardVM.Card.IsDefault = false;
					cardVM.IsSelected = false;
				}
				cardVM.NotifyChangesManual();
			}

			NotifyChangesManual();
		}

		public void SetCardAsDefault(GMCreditCard selectedCard, Action successCallback, Action failureCallback)
		{
			if (IsSaving)
				return;

			// Set synchronously, before the worker starts, so a second request is rejected at
			// once. SetDefault clears it on the main thread whether or not the call succeeds.
			IsSaving = true;

			Task.Run(async delegate
			{
				var success = await SetDefault(selectedCard.Id);
				//this will be executed on an utility thread in that reason main thread invokations are necessary
				if (success)
				{
					Device.BeginInvokeOnMainThread(() =>
                    {
                      SetNewDefaultCard(selectedCard);
                      if (successCallback != null)
                        successCallback();
                    });
				}
				else
				{
					if (failureCallback != null)
						Device.BeginInvokeOnMainThread(failureCallback);
				}
				});
		}
		
		async Task<bool> SetDefault(int cardID)
		{
			bool success = false;
			var service = new GMAccountService();
			try
			{
				await service.SetDefaultPaymentMethod(cardID);
				success = true;
			}
			catch (Exception e)
			{
				// Attaches the service and the card id to the exception before it is reported.
				Utilities.AddDiagnosticData(e, service);
				Utilities.AddDiagnosticData(e, string.Format("card = {0}", cardID));
				InsightsHelper.ReportException(e);
				ErrorHelper.LogError("Payment error", "Unable to set card {0} as default: {1}", cardID, e);
			}

			Device.BeginInvokeOnMainThread(() => IsSaving = false);

			return success;
		}

		public override void NotifyChangesManual ()
		{
			base.NotifyChangesManual ();
			NotifyPropertyChanged ("Cards"); //to get the "HasData" to reevaluate
		}
	}
}
