// Stand-in for the reward-point web service at redpt.jp (/mysql/post_unitydata.php): mission
// progress and unclaimed points kept in memory, per day, answering the modes Complete, Action and
// Yet.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

public static class RedPointService
{
    const int Goal = 1;

    // Each call starts with fresh state.
    public static void Register()
    {
        Dictionary<string, int> counts = new Dictionary<string, int>();
        HashSet<string> completed = new HashSet<string>();
        Dictionary<string, int> unclaimed = new Dictionary<string, int>();
        UnityWebRequest.RegisterService("redpt.jp", (url, form) => Answer(form, counts, completed, unclaimed));
    }

    static string Field(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) && value != null ? value : "";
    }

    static string Answer(Dictionary<string, string> form, Dictionary<string, int> counts,
        HashSet<string> completed, Dictionary<string, int> unclaimed)
    {
        string app = Field(form, "AppSecret");
        string user = Field(form, "UserId");
        if (app == "") return "Error: no AppSecret";
        if (user == "") return "Error: no UserId";
        string userKey = app + "\n" + user;
        string missionKey = userKey + "\n" + Field(form, "MissionSecret") + "\n" + DateTime.Today.ToString("yyyy-MM-dd");
        int count;
        counts.TryGetValue(missionKey, out count);
        int points;
        unclaimed.TryGetValue(userKey, out points);

        switch (Field(form, "mode"))
        {
            case "Complete":
                return completed.Contains(missionKey) ? "true" : count.ToString();
            case "Action":
                int add;
                int.TryParse(Field(form, "Count"), out add);
                count += add;
                counts[missionKey] = count;
                if (count >= Goal && !completed.Contains(missionKey))
                {
                    completed.Add(missionKey);
                    unclaimed[userKey] = points + 1;
                    return "complete";
                }
                return count.ToString();
            case "Yet":
                return points.ToString();
            default:
                return "Error: unknown mode";
        }
    }
}
