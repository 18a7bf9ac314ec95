/*
 * Holds one address and a fetch status for binding, and fetches the address in three ways: from a
 * position, from a geocode ID, or from the device's current location. Every fetch posts Fetching
 * to the main thread, cancels the still-pending earlier request of the same kind through that
 * kind's own CancellationTokenSource, then awaits a geo service or the location manager.
 * Afterwards it posts the new Address and status back to the main thread. AddressString is derived
 * from Status and Address, so both setters also raise its change notification.
 */
using QUAVOVEL.UI;
using QUAVOVEL.Services;
using Xamarin.Forms;
using System.Threading.Tasks;
using QUAVOVEL.Location;
using QUAVOVEL.Utils;
using System;
using System.Threading;
using QUAVOVEL.Core;

namespace QUAVOVEL.ViewModels
{
    public class GMAddressViewModel : GMBaseViewModel
    {
        /// <summary>
        /// Status values that AddressString maps to display text; InvalidAddress has no case of its
        /// own there and falls to the default "location unknown" text.
        /// </summary>
        public enum FetchStatus
        {
            None,
            Fetching,
            Success,
            GPSError,
            InvalidAddress,
        };

        GMAddress address;
        FetchStatus status;
        /// <summary>
        /// Each fetch kind has its own source, so starting a geocode fetch never cancels a pending
        /// position or GPS fetch.
        /// </summary>
        CancellationTokenSource cancelAddressFromPositionSource;
        CancellationTokenSource cancelAddressFromGeocodeSource;
        
        CancellationTokenSource cancelGPSSource;

        public GMAddressViewModel(FetchStatus startingStatus)
        {
            status = startingStatus;

            // Commands run the fetch on the thread pool and do not observe its task; every result
            // reaches the UI only through the main-thread posts inside each fetch method.
            FetchAddressForPositionCommand = new Command((position) => {
                Task.Run( async() => { await FetchAddressForPosition(position as GMPosition); });
            });

            FetchAddressForGeocodeCommand = new Command((geocodeID) => {
                Task.Run(async () => { return await FetchAddressForGeocode(geocodeID as string); });
            });

            // Outside WinPhone the GPS fetch is pushed to the thread pool; on WinPhone the async
            // lambda runs on the invoking thread until its first await.
            if (Device.OS != TargetPlatform.WinPhone)
            {
                FetchAddressFromGPSCommand = new Command((callback) =>
                {
                    Task.Run(async () => { await FetchAddressFromGPS(callback as Action<GMAddress>); });
                });
            } else {
                FetchAddressFromGPSCommand = new Command(async(callback) => {  await FetchAddressFromGPS(callback as Action<GMAddress>); });
            }
        }

        /// <summary>
        /// Starts as Success only when an address is given, because AddressString reads Address
        /// whenever Status is Success.
        /// </summary>
        public GMAddressViewModel(GMAddress initialAddress) : this(initialAddress != null ? FetchStatus.Success : FetchStatus.None)
        {
            this.Address = initialAddress;
        }

        public GMAddress Address
        {
            get
            {
                return address;
            }
            set
            {
                if (address != value)
                {
                    address = value;

                    // AddressString depends on Address, so it is re-announced together with it.
                    NotifyPropertyChanged("Address");
                    NotifyPropertyChanged("AddressString");
                }
            }
        }

        public FetchStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    NotifyPropertyChanged("Status");
                    // AddressString depends on Status too, so a status change alone refreshes the
                    // displayed text.
                    NotifyPropertyChanged("AddressString");
                }
            }
        }
        
        // 강제로 notify 
        public void SetStatusWithForceNotify(FetchStatus newStatus)
        {
            // status 가 동일한 경우 notifychanged 를 직접 보낸다.
            if(status == newStatus)
            {
                // Re-raises both notifications when the status is unchanged, e.g. a second
                // successful fetch that leaves Status at Success still makes bindings re-read
                // AddressString.
                NotifyPropertyChanged("Status");
                NotifyPropertyChanged("AddressString");
              
            } else
                Status = newStatus;
        }

        public string AddressString
        {
            get
            {
                // Fetching gives a progress label, Success gives the address without its city,
                // GPSError gives the invalid-address text, None gives null, and InvalidAddress
                // gets "location unknown"; Success requires a non-null Address.
                switch (Status)
                {
                    case FetchStatus.Fetching:
                        return LocalizationHelper.GetLocalizedString("Label_FetchingAddress");

                    case FetchStatus.Success:
                        return Address.GetDescriptionNoCity();

                    case FetchStatus.GPSError:
                        return LocalizationHelper.GetLocalizedString("Error_InvalidAddress");

                    case FetchStatus.None:
                        return null;

                    default:
                        return LocalizationHelper.GetLocalizedString("Label_LocationUnknown");
                };
            }
        }

        public Command FetchAddressForPositionCommand { get; private set; }

        async Task FetchAddressForPosition(GMPosition position)
        {
            Device.BeginInvokeOnMainThread(() => { Status = FetchStatus.Fetching; });

            // Cancelling the older source makes the earlier call's awaited request throw
            // OperationCanceledException; that call still posts its own result below.
            if (cancelAddressFromPositionSource != null && !cancelAddressFromPositionSource.IsCancellationRequested)
            {
                // 이전에 실행한 비동기 처리가 완료되지 않았다면 중지시킨다.
                cancelAddressFromPositionSource.Cancel();
            }
            cancelAddressFromPositionSource = new CancellationTokenSource();

            // 이 주소는 위치로만 구성된 주소입니다. services 에서 주소를 요청합니다.
            GMAddress addressWithPosition = new GMAddress(position);
            try
            {
                // Cancellation 을 위해 구독
                GMGeoService service = new GMGeoService();
                addressWithPosition =  await service.GetDataForPosition(position, cancelAddressFromPositionSource.Token);
                GMLog.Log("Received address {0} for position {1}", addressWithPosition, position);

            }
            catch (OperationCanceledException)
            {
                GMLog.Log("(0}", "Previous address fetch canceled");
            }
            catch (Exception e)
            {
                // 1. 주소 패치 도중 exception 이 발생한 경우 > 로그를 남긴다.( 도중에 포기하는 케이스도 있지만 예외처리를 해 놓는것이 좋다. )
                InsightsHelper.ReportException(e, false);
            }
            
            Device.BeginInvokeOnMainThread(
                delegate
                {
                    // 1. view model 에 주소를 설정.
                    Address = addressWithPosition;
                    
                    // A non-empty address gives Success, otherwise InvalidAddress; the forced
                    // variant refreshes AddressString even if the status already had that value.
                    if(!GMAddress.IsNullOrEmpty(addressWithPosition))
                    {
                        GMLog.Log("Received position: {0} for address: {1}", addressWithPosition.Position, addressWithPosition);                    
                        SetStatusWithForceNotify(FetchStatus.Success);
                    } else
                    {
                        GMLog.Log("Invalid address for position: {0}", position);
                        SetStatusWithForceNotify(FetchStatus.InvalidAddress);
                    }
                }
            );
        }

        public Command FetchAddressForGeocodeCommand { get; private set; }

        // 콜백이 필요한 시점에만 호출하게.
        public void FetchAddressForGeocodeWithCallback(string geocodeID, Action<bool> callback)
        {
            // The bool passed to the callback is true only when the service returned details; the
            // callback runs on the main thread.
            Task.Run(async () =>
            {
                var result = await FetchAddressForGeocode(geocodeID);
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (callback != null)
                        callback(result);
                });
            });
        }
        
        // 콜백이 필요한 시점에만 호출하게.
        public void FetchAddressForPositionWithCallback(GMPosition position, Action<GMAddress> callback)
        {
            // The callback receives the Address property as read on the main thread at callback
            // time, not a value returned by the fetch.
            Task.Run(async () =>
            {
               await FetchAddressForPosition(position);
               Device.BeginInvokeOnMainThread(() =>
               {
                   if (callback != null) callback(Address);
               });
            });
        }
        
        /// <summary>
        /// Returns true only when GetDetails yields a non-null address; any exception, cancellation
        /// included, is reported and leaves the result null, which becomes InvalidAddress.
        /// </summary>
        async Task<bool> FetchAddressForGeocode(string geocodeID)
        {
            Device.BeginInvokeOnMainThread(() => { Status = FetchStatus.Fetching; });

            if (cancelAddressFromGeocodeSource != null && !cancelAddressFromGeocodeSource.IsCancellationRequested)
            {
                // 이전에 실행한 비동기 처리가 완료되지 않았다면 중지시킨다.
                cancelAddressFromGeocodeSource.Cancel();
            }
            cancelAddressFromGeocodeSource = new CancellationTokenSource();

            GMAddress addressWithPosition = null;
            
            bool success = false;
            try
            {
                // Cancellation 을 위해 구독
                GMGeoService service = new GMGeoService();
                addressWithPosition = await service.GetDetails(geocodeID, cancelAddressFromGeocodeSource.Token);
            }
            catch (Exception e)
            {
                // 1. 주소 패치 도중 exception 이 발생한 경우 > 로그를 남긴다.( 도중에 포기하는 케이스도 있지만 예외처리를 해 놓는것이 좋다. )
                InsightsHelper.ReportException(e, false);

            }
            
            if (addressWithPosition != null)
            {
                success = true;
            }

            // 사전에 fetch 쓰레드가 성공적으로 끝나지 않았다면 여기서 null 이 반환된다.
            Device.BeginInvokeOnMainThread(
                delegate
                {
                    // 1. view model 에 주소를 설정.
                    Address = addressWithPosition;
                    
                    // 2. view model 의 상태값을 변경
                    if (addressWithPosition != null)
                    {
                        Status = FetchStatus.Success;
                    }
                    else
                    {
                        Status = FetchStatus.InvalidAddress;
                    }
                });

            return success;

        }

        public Command FetchAddressFromGPSCommand { get; private set; }
               
        /// <summary>
        /// Completes with GPSError when no address arrives without cancellation, and with Success
        /// when an address arrives, which also updates the current user's position. A canceled
        /// fetch leaves Address unchanged and raises no notification, though the callback still
        /// receives the null result.
        /// </summary>
        async Task FetchAddressFromGPS(Action<GMAddress> callback)
        {
            Device.BeginInvokeOnMainThread(() => { Status = FetchStatus.Fetching; });

            if (cancelGPSSource != null && !cancelGPSSource.IsCancellationRequested)
            {
                // 이전에 실행한 비동기 처리가 완료되지 않았다면 중지시킨다.
                cancelGPSSource.Cancel();
            }
            cancelGPSSource = new CancellationTokenSource();

            var manager = App.Services.LocationManager;
           
            GMAddress result = null;
            bool canceled = false;
            try
            {
                GMLog.Log("{0}", "Fetching position and address");
                // 2. 12초 동안 capture(lock on) 한다.
                int fetchTimeout = Device.OnPlatform(12000, 12000, 12000);
                var addressTask = manager.GetCurrentAddressAsync(fetchTimeout, cancelGPSSource.Token);

                result = await addressTask;

                // A canceled task that yields null only gets logged here; the canceled flag is set
                // solely by the OperationCanceledException handler.
                if(result == null && addressTask.IsCanceled)
                {
                    
                    GMLog.Log("{0}", "Result is empty and the task is canceled");
                }
            

            }
            catch (OperationCanceledException)
            {
                canceled = true;
                
            }
            catch (Exception e)
            {
                GMLog.Log("Position fetch exception: {0}", e);
            }

            if(result == null)
            {
                // address 가 null 인 케이스는 2가지가 있다.
                // 1. 위치정보가 비활성화 된 경우
                if (!canceled)
                {
                    // Writes the field rather than the property, so no notification fires from the
                    // worker thread; Status is announced later on the main thread.
                    status = FetchStatus.GPSError;
                }
                
            } else
            {
                status = FetchStatus.Success;
                // 위치 갱신....
                App.CurrentUser.CurrentPosition = result.Position;
            }
            
            Device.BeginInvokeOnMainThread(
                delegate
                {
                   
                    if (callback != null) callback(result);
                  
                    
                    GMLog.Log("Fetch address result: {0}", result != null ? result.GetDescriptionNoCity() : "");
                    GMLog.Log("Fetch status: {0}", status);
                    GMLog.Log("Is canceled: {0}", canceled);

                    // Only a non-canceled fetch updates Address and announces Status, so a
                    // superseded fetch does not overwrite the result of the newer one.
                    if (!canceled)
                    {
                        // view model 에 주소를 설정.
                        Address = result;
                        // 3. 상태 변경을 알린다.
                        NotifyPropertyChanged("Status");
                    }
                }
            );
        }
    }

}
