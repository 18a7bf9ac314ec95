using System;
using System.Threading.Tasks;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
	/// <summary>
	/// Answers a message from the operator (the Generic action) with the index of the chosen
	/// button. IsLoading is true while the answer is sent; callbacks run on the main thread.
	/// </summary>
	public class GMGenericUserActionViewModel : GMBaseViewModel
	{
		public GMGenericUserAction Data { get; private set; }

		public GMGenericUserActionViewModel(GMGenericUserAction data)
		{
			Data = data;
		}

		/// <summary>
		/// The failure callback gets the server's error message, or null.
		/// </summary>
		public void RespondWithIndex(int index, Action onSuccess, Action<string> onFailure)
		{
			IsLoading = true;
			Task.Run(async () =>
			{
				var service = new GMUserService();
				bool result = false;
				string errorMessage = null;
				try
				{
					await service.RespondToGenericAction(Data.ID, index);
					result = true;
				}
				catch (Exception e)
				{
					errorMessage = service.GetLastServerErrorMessage();
					InsightsHelper.ReportException(e);
					ErrorHelper.LogError("User action error", "Unable to answer action {0} with {1}: {2}", Data.ID, index, e);
				}

				Device.BeginInvokeOnMainThread(() =>
				{
					IsLoading = false;
					if (result)
						onSuccess?.Invoke();
					else
						onFailure?.Invoke(errorMessage);
				});
			});
		}
	}
}
