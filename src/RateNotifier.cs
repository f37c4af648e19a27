/*
 * Counts app launches within a window of period days, stored in PlayerPrefs, and shows the enjoy
 * dialog through NativePopupManager once the count reaches playsInPeriod. The dialog is held back
 * if cancelRateNotifier has ended the notifier or delayRateNotifier set a date fewer than
 * delayPeriod days ago. Start runs getData and then updateData, and checkRateUsNotify relies on
 * the currentDate and totalPlays they set. Dates are written as invariant "M/d/yyyy" and read back
 * by splitting on '/'.
 */
using UnityEngine;
using System;
using System.Globalization;

public class RateNotifier : MonoBehaviour
{ 
	
	private DateTime currentDate;
	private DateTime lastDate;
	private int totalPlays = 0;
	private bool notifierEnabled = false;

	private int period = 3;
	private int playsInPeriod = 5;
	private int delayPeriod = 7;
	
	private NativePopupManager nativePopupManager;
	

	void Awake() 
	{	
		nativePopupManager = GetComponent<NativePopupManager>();
	}

	// Use this for initialization
	void Start ()
	{
		getData();
		updateData();
		Debug.Log("Current date: " + currentDate + "\nLast date: " + lastDate
		 		  + "\nDelay date: " + PlayerPrefs.GetString("RateNotifier-DelayDate") + "\nTotal plays in last 3 days: " + totalPlays);
	}

	private void getData()
	{
		currentDate = DateTime.Today;
		// Counts this launch plus the stored count, so 4 stored gives 5.
		totalPlays++;
		totalPlays += PlayerPrefs.GetInt("RateNotifier-TotalPlays");

		string date = PlayerPrefs.GetString("RateNotifier-LastDate");
		if(date.Equals(String.Empty))
		{
			lastDate = currentDate;
			PlayerPrefs.SetString("RateNotifier-LastDate", currentDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
		}
		else
		{
			string[] dateParts = date.Split('/');
			// The split parts follow the M/d/yyyy order: month, day, year.
			lastDate = new DateTime(int.Parse(dateParts[2]), int.Parse(dateParts[0]), int.Parse(dateParts[1]));
		}
	}

	private void updateData()
	{
		// When the month differs, the gap is the days left in the last date's month plus today's
		// day. For last Jan 30 and today Feb 1 that is 31 - 30 + 1 = 2, below 3, so the window
		// goes on.
		if (currentDate.Year > lastDate.Year || currentDate.Month > lastDate.Month)
		{
            int days = DateTime.DaysInMonth(lastDate.Year, lastDate.Month);
			if (days - lastDate.Day + currentDate.Day >= period)
			{
				lastDate = currentDate;
				totalPlays = 1;
				PlayerPrefs.SetString("RateNotifier-LastDate", currentDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
				PlayerPrefs.SetInt("RateNotifier-TotalPlays", 1);
			}
			else
			{
				PlayerPrefs.SetInt("RateNotifier-TotalPlays", totalPlays);
			}
		}
		else 
		{
			// Within one month, the 5th to the 8th gives 3, which restarts the window with this
			// launch as play 1.
			if (currentDate.Day - lastDate.Day >= period)
			{
				lastDate = currentDate;
				totalPlays = 1;
				PlayerPrefs.SetString("RateNotifier-LastDate", currentDate.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
				PlayerPrefs.SetInt("RateNotifier-TotalPlays", 1);
			}
			else
			{
				PlayerPrefs.SetInt("RateNotifier-TotalPlays", totalPlays);
			}
		}
	}

	public void checkRateUsNotify()
	{
		// A stored 1, written by cancelRateNotifier, turns the notifier off for good.
		if (PlayerPrefs.GetInt("RateNotifier-Finished") == 0)
        {
			notifierEnabled = checkDelay();
			
		}
		else
		{
			notifierEnabled = false;
		}

		

		// For example, a fifth launch inside the window with no pending delay shows the dialog.
		if(notifierEnabled == true && totalPlays >= playsInPeriod)
		{
			nativePopupManager.showEnjoyDialog();
		}
	}

	private bool checkDelay()
	{
		string delayDateString = PlayerPrefs.GetString("RateNotifier-DelayDate");
		if (!delayDateString.Equals(String.Empty))
		{
			string[] delayDateParts = delayDateString.Split('/');
			DateTime delayDate = new DateTime(int.Parse(delayDateParts[2]), int.Parse(delayDateParts[0]), int.Parse(delayDateParts[1]));

			if (currentDate.Year > delayDate.Year || currentDate.Month > delayDate.Month)
			{
				int days = DateTime.DaysInMonth(delayDate.Year, delayDate.Month);
				// Delayed on Jan 28 and checked on Feb 4 gives 31 - 28 + 4 = 7, which meets
				// delayPeriod, so the delay is cleared and the dialog is allowed.
				if (days - delayDate.Day + currentDate.Day >= delayPeriod)
				{
					PlayerPrefs.SetString("RateNotifier-DelayDate", String.Empty);
					return true;
				}
				return false;
			}
			else
			{
				if (currentDate.Day - delayDate.Day >= delayPeriod)
				{
					PlayerPrefs.SetString("RateNotifier-DelayDate", String.Empty);
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// With no delay date stored, nothing holds the dialog back.
		return true;
	}

	public static void delayRateNotifier()
	{
		// Stores today as the start from which checkDelay counts delayPeriod days.
		PlayerPrefs.SetString("RateNotifier-DelayDate", DateTime.Today.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
	}

	public static void cancelRateNotifier()
	{
		PlayerPrefs.SetInt("RateNotifier-Finished", 1);
	}

}
