/*
 * Receives calendar previous and next taps and the date a user picks.
 */
using System;

namespace TelleLio.AndroidNS.Delegates
{
    public interface ICalendarChangeActionDelegate
    {
        void TappedPrevious();
        void TappedNext();

        void SelectedDate(DateTime pDate);
    }

}
