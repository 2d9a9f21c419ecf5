/*
 * Sorts each login into first, early or on time by comparing now with a date saved in PlayerPrefs.
 * First and on-time logins overwrite that date through StoreCurDate. Early logins leave it
 * unchanged.
 */
using UnityEngine;
using System;

namespace Lorlara
{
    public class DailyReward : MonoBehaviour
    {
        private string timeName = "LorlaRaLastRewardTime";

        public LoginState GetLoginType()
        {
            if (!PlayerPrefs.HasKey(timeName))
            {
                StoreCurDate();
                return LoginState.FirstTime;
            }

            string dateValue = PlayerPrefs.GetString(timeName);
            var dSpan = DateTime.Now.Subtract(Convert.ToDateTime(dateValue));
            // Days counts whole days. A date stored at midnight Monday gives Days 1 at 08:00
            // Tuesday, so that login is on time.
            if (dSpan.Days < 1)
                return LoginState.Early;
            else
            {
                StoreCurDate();
                return LoginState.OnTime;
            }
        }

        public void StoreCurDate()
        {
            var date = System.DateTime.Now;
            // Dropping the time of day makes the next wait count from midnight.
            date = new System.DateTime(date.Year,date.Month, date.Day, 0, 0, 0);
            PlayerPrefs.SetString(timeName, Convert.ToString(date));
        }
    }
}
