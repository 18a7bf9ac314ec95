/*
 * Stands in for the orders service by logging the call and returning one fixed order ID after a 10
 * ms delay.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace QUAVOVEL.Services.Mock
{
    public class GMMockOrdersService : GMOrdersService
    {
        public new async Task<List<string>> GetActiveOrders()
        {
            GMLog.LogMethod(GetType(), "GetActiveOrders");
            var orderIds = new List<string> { "ORD123"};
            await Task.Delay(10);
            return orderIds;
        }
    }
}
