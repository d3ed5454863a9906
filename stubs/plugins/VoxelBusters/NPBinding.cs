// Stand-in for the VoxelBusters native-plugins entry points: NPBinding hands out the billing and
// game-services stand-ins; NPSettings holds what the project configures for them.
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins {
    public static class NPBinding {
        public static Billing Billing { get; } = new Billing();
        public static GameServices GameServices { get; } = new GameServices();
    }

    public static class NPSettings {
        public static BillingSettings Billing { get; } = new BillingSettings();
        public static GameServicesSettings GameServices { get; } = new GameServicesSettings();
    }

    public class BillingSettings {
        /// <summary>The store's products; the scene sets them from the real-money items' SKUs.</summary>
        public BillingProduct[] Products = new BillingProduct[0];
    }

    public class GameServicesSettings {
        /// <summary>Each achievement's id and the steps that complete it.</summary>
        public Dictionary<string, int> Achievements = new Dictionary<string, int>();
    }
}
