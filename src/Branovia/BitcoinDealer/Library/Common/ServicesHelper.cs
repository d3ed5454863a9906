/*
 * Wraps the VoxelBusters game services binding for sign-in, achievements and leaderboards.
 * Availability is read on each OnEnable into _available, and the public operations return early
 * while it is false, reporting false where they take a handler. Showing achievements or a
 * leaderboard signs the user in first if needed and then calls itself again. Sign-in and sign-out
 * raise OnSignInChanged on success and then report through the caller's OperationCompletedHandler.
 * Score and achievement reports only log their result.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;


namespace Branovia.BitcoinDealer.Library.Common
{
    public class ServicesHelper : MonoBehaviour
    {

        #region Fields

        [SerializeField] private string _leaderboardId;

        private OperationCompletedHandler _operationCompletedHandler;
        private bool _available;
        private bool _initialized;

        #endregion


        #region Events

        public event SignInChangeHandler OnSignInChanged;

        public string LeaderboardId { get => _leaderboardId; }

        #endregion


        #region Unity Methods

        private void OnEnable()
        {
            // Read again each time the component is enabled. Calls made before OnEnable see false.
            _available = NPBinding.GameServices.IsAvailable();
        }

        #endregion


        #region Public Mathods

        public bool IsSignedInServices()
        {
            return _available && NPBinding.GameServices.LocalUser.IsAuthenticated;
        }


        public void SignInServices(OperationCompletedHandler completedHandler)
        {
            if(!_available)
            {
                // Early exits call the handler synchronously; otherwise it is called from the
                // plugin's callback.
                completedHandler(false);
                return;
            }
            if (NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                // An already signed-in user still raises OnSignInChanged(true), so listeners are
                // notified even without a change of state.
                OnSignInChanged?.Invoke(true);
                completedHandler(true);
            }
            else
            {
                NPBinding.GameServices.LocalUser.Authenticate((success, error) =>
                {
                    if(success) {
                        OnSignInChanged?.Invoke(true);
                    }
                    // The handler always receives the plugin's success flag, while OnSignInChanged
                    // fires only on success.
                    completedHandler(success);

                    Debug.Log("[ServiceHelper] SignInServices : success='" + success + "'; error='" + error + "'");
                });
            }
        }


        public void SignOutServices(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                // Signing out while not authenticated counts as success and still notifies
                // listeners with false.
                OnSignInChanged?.Invoke(false);
                completedHandler(true);
                return;
            }
            NPBinding.GameServices.LocalUser.SignOut((success, error) =>
            {
                if (success)
                {
                    OnSignInChanged?.Invoke(false);
                }
                completedHandler(success);

                Debug.Log("[ServiceHelper] SignOutServices : success='" + success + "'; error='" + error + "'");
            });
        }


        public void ShowAchevs(OperationCompletedHandler completedHandler)
        {
            if(!_available)
            {
                completedHandler(false);
                return;
            }
            if(!IsSignedInServices())
            {
                // After a successful sign-in the method calls itself. The user is now
                // authenticated, so the second pass opens the UI. A failed sign-in ends with false
                // instead of looping.
                SignInServices((bool success) => {
                    if(success) {
                        ShowAchevs(completedHandler);
                    } else {
                        completedHandler(false);
                    }
                });
            }
            else
            {
                NPBinding.GameServices.ShowAchievementsUI((error) =>
                {
                    // A null or empty error string from the UI callback counts as success.
                    completedHandler(string.IsNullOrEmpty(error));

                    Debug.Log("[ServiceHelper] ShowAchevs : error='" + error + "'");
                });
            }
        }


        public void ShowLeaderbord(string leaderboardId, OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            if(!IsSignedInServices())
            {
                SignInServices((bool success) => {
                    if(success) {
                        ShowLeaderbord(leaderboardId, completedHandler);
                    } else {
                        completedHandler(false);
                    }
                });
            }
            else
            {
                // Opens the all-time scope of the leaderboard named by its global id, for example
                // the one exposed by LeaderboardId.
                NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardId, eLeaderboardTimeScope.ALL_TIME, (error) =>
                {
                    completedHandler(string.IsNullOrEmpty(error));

                    Debug.Log("[ServiceHelper] ShowLeaderbord : error='" + error + "'");
                });
            }
        }


        public void SendScore(string leaderboardId, long value)
        {
            // Unlike achievements, scores are sent without checking sign-in, and the result is
            // only logged.
            if (!_available)
            {
                return;
            }
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardId, value, (success, error) =>
            {
                Debug.Log("[ServiceHelper] SendCoins : success='" + success + "'; error='" + error + "'");
            });
        }
        

        public void SendAchiev(string achievId)
        {
            // A value of 1 is one step of the achievement's step count, so a one-step achievement
            // completes.
            SendAchiev(achievId, 1);
        }


        public void SendAchiev(string achievId, long value)
        {
            if (!_available || !IsSignedInServices())
            {
                return;
            }
            Debug.Log(
                "[ServicesHelper] SendUpAchiev : id='" + achievId + "'; v=" + value + "; sv=" + value +
                "; sc=" + NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId));
            // Progress is sent as a percentage of the step count, capped at 100. For example, 3 of
            // 5 steps gives 60, and 7 of 5 gives 100.
            int max = NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId);
            double percent = ((double)value)/max * 100.0;
            if(percent > 100) {
                percent = 100;
            }
            NPBinding.GameServices.ReportProgressWithGlobalID(achievId, percent,
                (success, error) =>
                {
                    Debug.Log("[ServicesHelper] SendAchiev: success='" + success + "'; error='" + error + "'");
                }
            );
        }

        #endregion


        #region Callbacks

        public delegate void OperationCompletedHandler(bool success);

        public delegate void SignInChangeHandler(bool signed);

        #endregion
    }
}
