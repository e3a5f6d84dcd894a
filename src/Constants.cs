/*
 * Groups fixed values as nested classes: time arithmetic, daily rewards, reminder notifications,
 * the garage layer and resource path prefixes.
 */
using System.Collections.Generic;

public class Constants {
    public class TimeConstants {
        public const int SECONDS_IN_DAY = 86400;
        public const int SECONDS_IN_TWO_DAYS = 2 * SECONDS_IN_DAY;
        public const int DAYS_IN_WEEK = 7;
        public const int MS_IN_SEC = 1000;
        public const int SEC_IN_MIN = 60; 
    }

    public class DailyRewardConstants {
        /// <summary>
        /// Seven multipliers, one per day of the week, rising from 1 to 4.
        /// </summary>
        public static readonly float[] DAILY_REWARD_COEFS = new float[] { 1, 1.4f, 1.8f, 2, 2.4f, 3, 4 };
    }

    public class NotificationsReminders {
        /// <summary>
        /// Unlike the neighbouring readonly arrays, this list can be changed at run time.
        /// </summary>
        public static List<string> NotificationsI2Keys = new List<string> { "DAILY_REMINDER_TEXT1", "DAILY_REMINDER_TEXT2", "DAILY_REMINDER_TEXT3", 
                                                                                                                            "DAILY_REMINDER_TEXT4", "DAILY_REMINDER_TEXT5", "DAILY_REMINDER_TEXT6", "DAILY_REMINDER_TEXT7", };
        public static readonly int[] kComeBackDays = { 1, 2, 3, 4, 5, 6, 7, 15 };

        /// <summary>
        /// Push hours form a 9 to 21 window within the 24 hour day.
        /// </summary>
        public const int kPushLowerHourLimit = 9;
        public const int kPushHigherHourLimit = 21;

        public const int kHoursInDay = 24;
    }

    public class GarageConstants {
        public const int GARAGE_LAYER = 13;
    }

    public class ResourcesConstants {
        /// <summary>
        /// Each path ends in an underscore, so it is a prefix that a suffix completes.
        /// </summary>
        public const string PATH_TO_SKINS = "Players/MoarSkins/PlayerCar_";
        public const string PATH_TO_GARAGE_SKINS = "Players/GarageSkins/PlayerCar_";

        public const string PATH_TO_PLAYER_CARS = "Players/PlayerCar_";
    }

}
