/*
 * Pairs a search term with its autocomplete predictions, and offers one shared empty result for
 * blank queries.
 */
using QUAVOVEL.Location;
using QUAVOVEL.Utils;
using System;
using System.Collections.Generic;

namespace QUAVOVEL.Search
{
    public class SearchResult
    {
        public string SearchTerm { get; set; }
        private List<GMAddressItem> predictions;
        public List<GMAddressItem> Predictions
        {
            get
            {
                return this.predictions;
            }
            set
            {
                if (this.predictions != value)
                {
                    this.predictions = value;
                }
            }
        }

        public SearchResult(string searchTerm, List<GMAddressItem> results)
        {
            this.SearchTerm = searchTerm;
            // Can be null when the lookup failed.
            this.Predictions = results;
        }

        /// <summary>
        /// Created on first use and reused afterwards. Because its properties are settable, any
        /// change to this instance or its list affects every later empty result.
        /// </summary>
        private static SearchResult emptyResult;
        public static SearchResult EmptyResult 
        {
            get
            {
                if (emptyResult == null)
                {
                    emptyResult = new SearchResult(String.Empty, new List<GMAddressItem>());
                }

                return emptyResult;
            }  
        }
    }
}
