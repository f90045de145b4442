// Stand-in for GAController (game analytics wrapper): logs each event with its fields and keeps it.
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GAController
{
    public class DeathEvent
    {
        public int painted;
        public int damage;
        public int battery;
        public int stars;
        public string map_type;
        public string car_type;
        public int coins_taken;
        public int petrol_taken;
        public bool lastsave_used;
        public int played_count;
        public string lastsave_type;
    }

    public class PurchaseEvent
    {
        public string type;
        public string action;
        public string name;
        public int priceCoin;
    }

    static GAController instance;

    public static GAController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GAController();
            }
            return instance;
        }
    }

    public readonly List<string> events = new List<string>();

    public void logStartEvent()
    {
        Log("start");
    }

    public void logCloseEvent()
    {
        Log("close");
    }

    public void logScreenEvent(string screen)
    {
        Log("screen screen=" + screen);
    }

    public void logDeathEvent(DeathEvent deathEvent)
    {
        Log("death" + Fields(deathEvent));
    }

    public void logPurchaseEvent(PurchaseEvent purchaseEvent)
    {
        Log("purchase" + Fields(purchaseEvent));
    }

    public void logMPFixPlayerEvent(bool own, int count)
    {
        Log("mpFixPlayer own=" + own + " count=" + count);
    }

    public void logMPDoubleRewardEvent()
    {
        Log("mpDoubleReward");
    }

    void Log(string line)
    {
        events.Add(line);
        Debug.Log("GA: " + line);
    }

    static string Fields(object data)
    {
        var text = new StringBuilder();
        if (data == null)
        {
            return " null";
        }
        foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            text.Append(' ').Append(field.Name).Append('=').Append(field.GetValue(data));
        }
        return text.ToString();
    }
}
