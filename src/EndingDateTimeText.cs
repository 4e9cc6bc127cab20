/*
 * Sets a text label to a date built from the game's current day and a fixed time of day. The time
 * comes from timeData, is shifted by dayOffset days and is formatted in one of four localized
 * styles. EndingCutscene.Launch calls UpdateDateTime on every such label.
 */
using System;
using TMPro;
using UnityEngine;

namespace LostPhone
{
    public class EndingDateTimeText : MonoBehaviour
    {
        private TextMeshProUGUI _textComponent;
        public string timeData; // 08:48 PM
        public int dayOffset;

        private DateTime dateTime;

        public enum DateFormatStyle { Messages, Messenger, Email, Job }
        public DateFormatStyle dateFormatStyle;

        private TextMeshProUGUI textComponent
        {
            get
            {
                if (_textComponent == null)
                {
                    _textComponent = GetComponent<TextMeshProUGUI>();
                }
                return _textComponent;
            }
        }

        public void UpdateDateTime(DateTime date)
        {
            // timeData is "hours:minutes" in 24-hour form, or in 12-hour form followed by AM or PM,
            // so "08:48 PM" gives 20:48 and "12:05 AM" gives 00:05.
            string[] splitTime = timeData.Split(new char[] { ':', ' ' });
            int hours = int.Parse(splitTime[0]);
            // Only a third part means AM or PM; hours % 12 maps 12 to 0, so "12:30 PM" gives 12 +
            // 0 + 12 = 12:30 and "12:30 AM" gives 00:30.
            if (splitTime.Length > 2)
            {
                hours = hours % 12 + (splitTime[2].ToUpper() == "PM" ? 12 : 0);
            }
            dateTime = new DateTime(date.Year, date.Month, date.Day, hours, int.Parse(splitTime[1]), 0);
            // The day offset is added after the time is set, so -1 gives the same time on the
            // previous day.
            dateTime = dateTime.AddDays(dayOffset);

            switch (dateFormatStyle)
            {
                case DateFormatStyle.Messages:
                    textComponent.text = LocalizedDateFormat.GetShortTextMonthYearDateMiddotTime(dateTime);
                    break;
                case DateFormatStyle.Messenger:
                // Messenger and Job share one format.
                case DateFormatStyle.Job:
                    textComponent.text = LocalizedDateFormat.GetDashesDateMiddotTime(dateTime);
                    break;
                case DateFormatStyle.Email:
                    textComponent.text = LocalizedDateFormat.GetShortTextDate(dateTime) + " - " + LocalizedDateFormat.GetTime(dateTime);
                    break;
            }
        }
    }
}
