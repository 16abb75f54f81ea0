/*
 * Serializable timer record whose start date is filled lazily: year 1970 marks it unset, and the
 * first StartDate read replaces it with the current local time.
 */
using System;

namespace Game
{
    [Serializable]
    public class TimerData
    {
        public string id = "";
        DateTime _startDate = new DateTime(1970, 1, 1);

        public DateTime StartDate
        {
            get
            {
                if (_startDate.Year == 1970)
                {
                    _startDate = DateTime.Now;
                }
                return _startDate;
            }
            set => _startDate = value;
        }

        public TimerData()
        {

        }

        public TimerData(string id)
        {
            this.id = id;
        }
    }
}
