/*
 * Rebuilds the device's scheduled local notifications from the current village. Create cancels
 * every pending one, then sorts objects tagged VillageBuilding into three lists: paid
 * construction, unit buildings in a cycle, and resource buildings with collection time left. Each
 * list goes to a helper that appends Notification entries. The entries are then sorted by delay
 * and scheduled with a badge count that rises by one for each later entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Notifications : MonoBehaviour
{
    /// <summary>
    /// One pending notification: its delay in seconds and its texts, ordered by delay.
    /// </summary>
    private class Notification : IComparable<Notification>
    {
        public int    secondsFromNow;
        string        notificationText;
        string        actionText;

        public Notification(int secs, string desc, string action)
        {
            secondsFromNow = secs;
            notificationText = desc;
            actionText = action;
        }

        public void Create(int badgeCount)
        {
            EtceteraTwoBinding.scheduleLocalNotification( secondsFromNow, notificationText, actionText, badgeCount);
        }

        /// <summary>
        /// Orders by ascending delay; the subtraction is negative when this one fires first.
        /// </summary>
        public int CompareTo(Notification other)
        {
            return this.secondsFromNow - other.secondsFromNow;
        }

        public override string ToString()
        {
            return "Notification in " + secondsFromNow + " seconds: " + notificationText;
        }
    }

    public static void Create()
    {
        // Cancelling first means each call replaces the schedule rather than adding to it.
        EtceteraTwoBinding.cancelAllLocalNotifications();

        List<Notification>           notifications   = new List<Notification>();

        GameObject[]                buildingArray       = GameObject.FindGameObjectsWithTag("VillageBuilding");
        List<HouseScript>           constructingList    = new List<HouseScript>();
        List<HouseScript>           trainingList        = new List<HouseScript>();
        List<HouseScript>           resourceList        = new List<HouseScript>();

        foreach (GameObject buldingGameObject in buildingArray)
        {
            if (buldingGameObject != null)
            {
                HouseScript house = buldingGameObject.GetComponent<HouseScript>();
                if (house != null)
                {
                    // Buildings still marked notPaidYet are left out of construction
                    // notifications.
                    if (house.state == BuildingState.InConstruction && !house.notPaidYet)
                    {
                        constructingList.Add(house);
                    }

                    if (house.type == BuildingType.Unit && house.state == BuildingState.InCycle)
                    {
                        trainingList.Add(house);
                    }

                    // Resource buildings count only with nonzero collection time and in the Ready
                    // or RewardWaiting state.
                    if (house.type == BuildingType.Resource && house.GetCollectionTimeLeft() != 0)
                    {
                        if(house.state == BuildingState.Ready || house.state == BuildingState.RewardWaiting)
                        {
                            resourceList.Add(house);
                        }
                    }
                }
            }
        }

        NotifyConstruction(constructingList, notifications);
        NotifyTraining(trainingList, notifications);
        NotifyCycle(resourceList, notifications);

        int badgeCounter = 0;
        // After the sort the badge follows firing order: the earliest gets 1, the next 2, and so
        // on.
        notifications.Sort();
        foreach (Notification notification in notifications)
        {
            ++badgeCounter;
            notification.Create(badgeCounter);
        }
    }

    private static void NotifyConstruction(List<HouseScript> buildings, List<Notification> notifications)
    {
        foreach (HouseScript building in buildings)
        {
            // Seconds are truncated from the TimeSpan, so 89.9 seconds schedules at 89.
            int timeLeft = (int) building.GetBuildingTimeLeft().TotalSeconds;
            string name = BuildingInformations.GetBuildingName(building.type, (int)building.buildingID);
            string desc = "Your " + name + " was just completed!";
            string action = "Go to Village";

            notifications.Add(new Notification(timeLeft, desc, action));
        }
    }

    private static void NotifyTraining(List<HouseScript> buildings, List<Notification> notifications)
    {
        // Only one training notification is made, at the longest time left among all listed
        // buildings; -1 means none has been seen yet.
        int highestTimeLeft = -1;
        foreach (HouseScript building in buildings)
        {
            int timeLeft = (int) building.GetTimeLeft().TotalSeconds;
            if(timeLeft > highestTimeLeft)
            {
                highestTimeLeft = timeLeft;
            }
        }

        if(highestTimeLeft > 0)
        {
            // Sets a floor of 30 minutes: 600 seconds left becomes 1800, while 4000 stays 4000.
            highestTimeLeft = Mathf.Clamp(highestTimeLeft, 30 * 60, highestTimeLeft);
            string desc = "Pet training complete! Go kick some Orc butts in next combat!";
            string action = "Go to Village";

            notifications.Add(new Notification(highestTimeLeft, desc, action));
        }
    }

    private static void NotifyCycle(List<HouseScript> buildings, List<Notification> notifications)
    {
        // Keyed by building name, so buildings sharing a name give one notification at the longest
        // time left: two named alike at 100 and 300 seconds give one at 300.
        Dictionary<string, int> resources = new Dictionary<string, int>();
        foreach (HouseScript building in buildings)
        {
            string name = BuildingInformations.GetBuildingName(BuildingType.Resource, (int)building.buildingID);
            int timeLeft = building.GetCollectionTimeLeft();

            int oldTimeLeft;
            if(resources.TryGetValue(name, out oldTimeLeft))
            {
                if(timeLeft > oldTimeLeft)
                {
                    resources.Remove(name);
                    resources.Add(name, timeLeft);
                }
            }
            else
            {
                resources.Add(name, timeLeft);
            }
        }

        foreach (KeyValuePair<string, int> kv in resources)
        {
            string desc = "The Gold in your " + kv.Key + " is ready to be collected!";
            string action = "Go to Village";
            notifications.Add(new Notification(kv.Value, desc, action));
        }
    }
}
