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
            // timeData must start with "hours:minutes" in 24-hour form; anything after a space is
            // ignored, so "08:48 PM" gives 8:48, not 20:48.
            string[] splitTime = timeData.Split(new char[] { ':', ' ' });
            dateTime = new DateTime(date.Year, date.Month, date.Day, int.Parse(splitTime[0]), int.Parse(splitTime[1]), 0);
            // Keeps the time from timeData but moves the day, e.g. -1 shows the previous day at
            // that time.
            dateTime = dateTime.AddDays(dayOffset);

            switch (dateFormatStyle)
            {
                case DateFormatStyle.Messages:
                    textComponent.text = LocalizedDateFormat.GetShortTextMonthYearDateMiddotTime(dateTime);
                    break;
                case DateFormatStyle.Messenger:
                // Job shares the Messenger date layout.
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
