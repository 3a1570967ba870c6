/*
 * Pairs an action kind with its data, which is an app GUID string or a Uri, and converts action
 * kinds to and from their names. The Task factories put the name into a Uri that starts with
 * App.AssociationUri, in the form actiontype=Name. That name can be turned back into the action
 * kind with the string overload of GetActionType. The two GetActionType overloads must stay in
 * step, so that each name one returns maps back to the same kind through the other.
 */
using System;
using System.Windows;

namespace NFCAppLauncher
{
    public class ActionItem
    {
        public ActionType action { get; set; }
        /// <summary>
        /// Holds a GUID string for LaunchApp and a Uri for the Uri and Task kinds. It stays null
        /// when only the type constructor is used.
        /// </summary>
        public Object ActionData { get; set; }

        public ActionItem(String data)
        {
            action = ActionType.LaunchApp;
            ActionData = data;
        }

        public ActionItem(Uri uri)
        {
            action = ActionType.LaunchUri;
            ActionData = uri;
        }

        /// <summary>
        /// Leaves ActionData null; the static factories below set it right after construction.
        /// </summary>
        public ActionItem(ActionType type)
        {
            action = type;
        }

        public static ActionItem GetLaunchUriActionItem(string uri)
        {
            return new ActionItem(ActionType.LaunchUri)
            {
                ActionData = new Uri(uri)
            };
        }

        /// <summary>
        /// Builds an association link for the app itself, e.g. AssociationUri +
        /// "actiontype=TaskUri&amp;TaskUriData=" + uri. The inner uri is escaped, so any
        /// '&amp;' in it stays part of TaskUriData.
        /// </summary>
        public static ActionItem GetTaskUriActionItem(string uri)
        {
            var actionItem = new ActionItem(ActionType.TaskUri);
            // Escaping turns an inner "a&b" into "a%26b", so the data ends with
            // "actiontype=TaskUri&TaskUriData=a%26b".
            actionItem.ActionData = new Uri(App.AssociationUri + "actiontype=" + actionItem.GetActionItemString()
                + "&TaskUriData=" + Uri.EscapeDataString(uri));
            return actionItem;
        }

        public static ActionItem GetTaskActionItem(ActionType type)
        {
            var actionItem = new ActionItem(type);
            // For TaskSearch this gives AssociationUri + "actiontype=TaskSearch" with no further
            // data. Any type is accepted, and Invalid leaves the name after actiontype= empty.
            actionItem.ActionData = new Uri(App.AssociationUri + "actiontype=" + actionItem.GetActionItemString());
            return actionItem;
        }

        public static ActionItem GetLaunchAppActionItem(string guid)
        {
            return new ActionItem(ActionType.LaunchApp)
            {
                ActionData = guid
            };
        }

        public string GetActionItemString()
        {
            return GetActionType(action);
        }

        /// <summary>
        /// Returns each defined kind's own member name; Invalid falls to the default case and gives
        /// an empty string.
        /// </summary>
        public static string GetActionType(ActionType at)
        {
            switch (at)
            {
                case ActionType.CallNumber:
                    return "CallNumber";
                case ActionType.GetDirections:
                    return "GetDirections";
                case ActionType.LaunchApp:
                    return "LaunchApp";
                case ActionType.LaunchSelf:
                    return "LaunchSelf";
                case ActionType.LaunchUri:
                    return "LaunchUri";
                case ActionType.LaunchWebSite:
                    return "LaunchWebSite";
                case ActionType.SendSms:
                    return "SendSms";
                case ActionType.TaskBingMaps:
                    return "TaskBingMaps";
                case ActionType.TaskMarketPlace:
                    return "TaskMarketPlace";
                case ActionType.TaskSearch:
                    return "TaskSearch";
                case ActionType.TaskUri:
                    return "TaskUri";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Inverse of the overload above. Matching is exact and case-sensitive, and null, empty or
        /// unknown text gives Invalid, so an empty name from Invalid maps back to Invalid.
        /// </summary>
        public static ActionType GetActionType(string str)
        {
            switch (str)
            {
                case "CallNumber":
                    return ActionType.CallNumber;
                case "GetDirections":
                    return ActionType.GetDirections;
                case "LaunchApp":
                    return ActionType.LaunchApp;
                case "LaunchSelf":
                    return ActionType.LaunchSelf;
                case "LaunchUri":
                    return ActionType.LaunchUri;
                case "LaunchWebSite":
                    return ActionType.LaunchWebSite;
                case "SendSms":
                    return ActionType.SendSms;
                case "TaskBingMaps":
                    return ActionType.TaskBingMaps;
                case "TaskMarketPlace":
                    return ActionType.TaskMarketPlace;
                case "TaskSearch":
                    return ActionType.TaskSearch;
                case "TaskUri":
                    return ActionType.TaskUri;
                default:
                    return ActionType.Invalid;
            }
        }
    }
}
