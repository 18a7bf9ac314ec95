/*
 * Serves trip options with demo data in place of real company details. GetOptions awaits the base
 * class's real options and overwrites each company with one of three built-in demo companies. It
 * then pads the list with demo options when fewer than three came back, and sorts by price. The
 * demo companies are built in the constructor and the demo costs on first use by CreateFakeOption;
 * both stay in fields for the instance's lifetime. GetOptions hides rather than overrides the base
 * method, so it runs only when called through this type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using QUAVOVEL.Location;
using QUAVOVEL.Models;

namespace QUAVOVEL.Services.Mock
{
    public class GMMockCompaniesService : GMCompaniesService
    {
        List<GMCompany> FakeCompanies;
        List<GMTripCost> FakeCosts;

        public GMMockCompaniesService() : base()
        {
            FakeCompanies = new List<GMCompany>();
            FakeCompanies.Add(new GMCompany
            {
                Name = "Taxi 5",
                Description = "Veldig rask og effektiv taxi!",
                Rating = 0.0f,
                PhoneNumber = "+4712345678",
                SupportsMaxiTaxi = true,
                DirectOrdersEnabled = true,
                LogoURL = "https://images.example/faketaxi1.jpg",
            });
            FakeCompanies.Add(new GMCompany
            {
                Name = "Taxi 6",
                Description = "Veldig rask og effektiv taxi!",
                Rating = 4.0f,
                PhoneNumber = "+4712345678",
                SupportsMaxiTaxi = true,
                DirectOrdersEnabled = true,
                LogoURL = "https://images.example/faketaxi2.jpg",
            });
            FakeCompanies.Add(new GMCompany
            {
                Name = "Taxi 7",
                Description = "Veldig rask og effektiv taxi!",
                Rating = 3.0f,
                PhoneNumber = "+4712345678",
                SupportsMaxiTaxi = false,
                DirectOrdersEnabled = true,
                LogoURL = "https://images.example/faketaxi3.jpg",
            });
        }

        public new async Task<List<GMTripOption>> GetOptions(GMAddress from, GMAddress to, System.DateTime when, int people = 1, GMOrderProperties properties = GMOrderProperties.None, string campaignCode = null)
        {
            var companiesWithOptions = await base.GetOptions(from, to, when, people, properties, campaignCode);

            // index counts the options already returned, so padding below continues from there:
            // with two real options, only the demo option at index 2 is added.
            int index = 0;
            foreach (var option in companiesWithOptions)
            {
                var company = option.Company;
                ChangeCompanyDetails(company, index++);
                if (index == 0)
                {
                    ChangeCostData(option.Cost);
                }
            }
            if (FakeCompanies.Count > companiesWithOptions.Count)
            {
                for (; index < FakeCompanies.Count; index++)
				{
					companiesWithOptions.Add(CreateFakeOption(index));
                }
            }

            // Options with a cost are first moved ahead of those without. The stable second sort
            // by price keeps that order among equal prices, so costs 165, 120, 0 and none come out
            // as 165, 120, 0, none.
            return companiesWithOptions.ToList().OrderByDescending(c => c.Cost != null).ToList().OrderByDescending(c => c.Cost != null ? c.Cost.Price : 0).ToList();
        }

        private void ChangeCostData(GMTripCost cost)
        {
            if (cost == null)
            {
                return;
            }
            cost.WaitingTime = "4";
        }

        private GMTripOption CreateFakeOption(int index)
        {
			// Costs are built once and reused, and each sits at the same index as the demo company
			// it is paired with.
			if(FakeCosts == null){
				FakeCosts = new List<GMTripCost>();
				FakeCosts.Add(new GMTripCost
				   {
				   Distance = 2000,
				   Duration = "",
				   IsFixed = true,
				   Passengers = "1-4",
				   OfferId = "ABC",
				   WaitingTime = "",
				   Price = 120,
				   PriceBeforeDiscount = 150,
				   DiscountPercentage = 20,
				   IsDirectOrder = true,
				   Currency = Currency.NOK
			   });
				FakeCosts.Add(new GMTripCost
				   {
				   Distance = 2000,
				   Duration = "",
				   IsFixed = false,
				   Passengers = "1-4",
				   OfferId = "ABC",
				   WaitingTime = "",
				   Price = 165,
				   IsDirectOrder = true,
				   Currency = Currency.NOK
			   });
				FakeCosts.Add(new GMTripCost
				   {
				   Distance = 2000,
				   Duration = "",
				   IsFixed = false,
				   Passengers = "1-4",
				   OfferId = "aaa",
				   WaitingTime = "",
				   Price = 0,
				   IsDirectOrder = false,
				   Currency = Currency.NOK
			   });
			}
            // index must stay below three here, the size of both demo lists.
            var company = FakeCompanies[index];
            var option = new GMTripOption
            {
                Company = company,
                Cost = FakeCosts[index]
            };
            return option;
        }

        private void ChangeCompanyDetails(GMCompany company, int index)
        {
            // The modulo wraps past the three demo companies, so a fourth real option at index 3
            // takes the first demo company's details.
            var fakeCompany = FakeCompanies[index % FakeCompanies.Count];
            company.SupportsMaxiTaxi = fakeCompany.SupportsMaxiTaxi;
            company.PhoneNumber = fakeCompany.PhoneNumber;
            company.Name = fakeCompany.Name;
            company.Description = fakeCompany.Description;
            company.LogoURL = "https://cdn.example/failsafecontainer/companyListLogo.png";
            company.Rating = fakeCompany.Rating;
            company.DirectOrdersEnabled = fakeCompany.DirectOrdersEnabled;
            company.ArePricesFixed = fakeCompany.ArePricesFixed;
            company.SupportsInAppPayment = false;
            // Only the option at index 0 is given a waiting time.
            if (index == 0)
            {
                company.WaitingTime = "4 min";
            }
        }
    }
}
