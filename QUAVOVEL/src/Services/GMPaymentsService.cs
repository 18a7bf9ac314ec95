using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QUAVOVEL.Models;

namespace QUAVOVEL.Services
{
/// <summary>
/// This class handles all of the service calls related to payments.
/// </summary>
public class GMPaymentsService : GMBaseService
{

#region Private constants

	/// <summary>
	/// The key that identifies the pay request reference ID parameter.
	/// </summary>
	private const string OrderReferenceParameter = "Id";

	/// <summary>
	/// The key that identifies the card ID parameter.
	/// </summary>
	private const string CardIDParameter = "cardID";

	/// <summary>
	/// The key that identifies the payment type parameter.
	/// </summary>
	private const string PaymentTypeParameter = "method";

#endregion

#region Constructor

	/// <summary>
	/// Initializes a new instance of <see cref="GMPaymentsService"/>.
	/// </summary>
	public GMPaymentsService()
		: base("pay")
	{
	}

#endregion

#region Service Calls

	/// <summary>
	/// Confirms payment of a related reservation/trip.
	/// </summary>
	/// <param name="referenceID">The reservation/trip reference/id.</param>
	/// <param name="cardID">The card ID.</param>
	/// <returns>The asynchronous task without result.</returns>
	public async Task AcceptPaymentForOrder(string referenceID, int cardID = 0)
	{
		// A cardID of 0, the default, is still sent as a parameter.
		var parameters = new Dictionary<string, object>()
		{
			{ OrderReferenceParameter, referenceID },
			{ CardIDParameter, cardID},
		};
		// The response body is requested as raw bytes and discarded; only completion or an
		// exception from Get matters to callers.
		await Get<byte[]>(parameters, "accept", false, null, 1);
	}

	/// <summary>
	/// Declines payment of a related reservation/trip.
	/// </summary>
	/// <param name="referenceID">The reservation/trip reference/id.</param>
	/// <returns>The asynchronous task without result.</returns>
	public async Task DeclinePaymentForOrder(string referenceID)
	{
		var parameters = new Dictionary<string, object>()
		{
			{ OrderReferenceParameter, referenceID },
		};
		// Declining sends only the reference; no card is involved.
		await Get<byte[]>(parameters, "decline", false, null, 1);
	}

	/// <summary>
	/// Sets the payment method for a reservation.
	/// </summary>
	/// <param name="referenceID">The reservation/trip reference/id.</param>
	/// <param name="paymentType">The payment method.</param>
	/// <returns>The asynchronous task without result.</returns>
	public async Task SetPaymentMethodForOrder(string referenceID, GMPaymentType paymentType)
	{
		var parameters = new Dictionary<string, object>()
		{
			{ OrderReferenceParameter, referenceID },
			{ PaymentTypeParameter, (int)paymentType },
		};
		await Get<byte[]>(parameters, "setPayment", false, null, 1);
	}

#endregion

}
}
