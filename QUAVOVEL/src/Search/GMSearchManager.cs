/*
 * Runs address autocomplete lookups in the background, caches the results by normalized term, and
 * reports every outcome as a "SearchResult" notification on the main thread. A request lowercases
 * and trims the text. A cached term is answered at once; a new term starts a task unless that term
 * is already queued. The task marks the term as queued, awaits the geo service, caches non-null
 * results, sends the notification, and finally removes the term from the queue. The cache and the
 * queue are guarded by one lock, taken on the cache dictionary.
 */
using QUAVOVEL.Core;
using QUAVOVEL.Location;
using QUAVOVEL.Models;
using QUAVOVEL.Services;
using QUAVOVEL.Utils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QUAVOVEL.Search
{
    public class GMSearchManager
    {
        /// <summary>
        /// Keys are lowercased, trimmed terms. Values are the service's lists, and GetCachedResults
        /// hands out these same instances.
        /// </summary>
        private Dictionary<string, List<GMAddressItem>> SearchCache = new Dictionary<string, List<GMAddressItem>>();
        /// <summary>
        /// Terms whose lookup is in flight, so a repeated request does not start a second task for
        /// the same term.
        /// </summary>
        private List<string> SearchQueue = new List<string>();
        private GMGeoService Service = new GMGeoService();

        /// <summary>
        /// In-flight lookups are not cancelled. They still cache and report their results after the
        /// clear.
        /// </summary>
        public void Clear()
        {
            lock (SearchCache)
            {
                SearchCache.Clear();
                SearchQueue.Clear();
            }
        }

        public void RequestSearchFor(string text, GMPosition position)
        {
            // Blank input still produces a notification, so listeners always get a reply.
            if (string.IsNullOrWhiteSpace(text))
            {
                this.SendResultNotification(SearchResult.EmptyResult);
                return;
            }

            string term = text.ToLower();
            term = ParseUtils.TrimSpaces(term);

            // Checked again because the trimmed term can be empty even when the raw text was not
            // blank.
            if (string.IsNullOrEmpty(term))
            {
                this.SendResultNotification(SearchResult.EmptyResult);
                return;
            }

            // Searches run on worker threads, and requests come from them too, so the cache and
            // the queue are only touched under this lock.
            lock (this.SearchCache)
            {
                if (this.SearchCache.ContainsKey(term))
                {
                    // A cached answer carries the caller's original text. A fresh lookup reports
                    // the normalized term instead.
                    SearchResult cachedResult = new SearchResult(text, this.SearchCache[term]);
                    this.SendResultNotification(cachedResult);

                    return;
                }

                if (!this.SearchQueue.Contains(term))
                {
                    // Fire-and-forget. The term is only added to the queue once SearchFor runs.
                    Task.Run(() => SearchFor(term, position));
                }
            }
        }

        /// <summary>
        /// Blank input gives an empty list and a cache miss gives null, so callers can tell "no
        /// input" from "not looked up yet".
        /// </summary>
        public List<GMAddressItem> GetCachedResults(string term)
        {
            if (string.IsNullOrWhiteSpace(term))
            {
                return new List<GMAddressItem>();
            }

            term = term.ToLower();
            term = ParseUtils.TrimSpaces(term);

            lock (this.SearchCache)
            {
                if (this.SearchCache.ContainsKey(term))
                {
                    return this.SearchCache[term];
                }
            }

            return null;
        }

        private void SendResultNotification(SearchResult result)
        {
            // Posted to the main thread, so subscribers run there whichever thread produced the
            // result.
            Device.BeginInvokeOnMainThread(() =>
                {
                    App.Services.NotificationManager.Send<SearchResult>(result,
                        "SearchResult");
                });
        }

        /// <summary>
        /// async void, so nothing awaits it. Service exceptions are caught and leave results null.
        /// </summary>
        private async void SearchFor(string term, GMPosition position)
        {
            if (string.IsNullOrEmpty(term))
            {
                return;
            }

            lock (this.SearchCache)
            {
                if (!this.SearchQueue.Contains(term))
                {
                    this.SearchQueue.Add(term);
                }
            }

            List<GMAddressItem> results = null;
            try
            {
                results = await this.Service.GetAutocompleteFor(term, position, CancellationToken.None);
            }
            catch (Exception ex)
            {
                GMLog.Log("Error searching for {0}: {1}", term, ex);
				
                // report this exception to Insights, without tracking it as a crash
                InsightsHelper.ReportException(ex, false);
            }

            lock (this.SearchCache)
            {
                // Null results from a failed lookup are not cached, so a later request for the
                // term retries. The key check avoids a duplicate-key error when another lookup for
                // the same term finished first.
                if (results != null && !this.SearchCache.ContainsKey(term))
                {
                    // cache the results
                    try
                    {
                        this.SearchCache.Add(term, results);
                    }
                    catch (Exception ex)
                    {
                        GMLog.Log("Unable to get address from search cache: {0}", ex);
					
                        // report this exception to Insights, without tracking it as a crash
                        InsightsHelper.ReportException(ex, false);
                    }                
                }
            }

            // Sent even on failure, in which case Predictions is null.
            SearchResult result = new SearchResult(term, results);
            this.SendResultNotification(result);

            // Removed last, so a new request for this term can start another lookup only after
            // this one has reported.
            lock (this.SearchCache)
            {
                if (this.SearchQueue.Contains(term))
                {
                    this.SearchQueue.Remove(term);
                }
            }
        }
    }
}
