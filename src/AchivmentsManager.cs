/*
 * Counts "untouchable" events in one static counter shared across the program. When the count
 * reaches 5, 10, 15, 25, 50 or 100, it reports the matching Google Play achievement as fully
 * complete. ResetUntouchableCounter sets the count back to zero, so the thresholds can be reached
 * again.
 */
using Prototype;

public class AchivmentsManager {

    private static int countUntouchable = 0;
       
    public static void IncrementUntouchableCounter() {
        countUntouchable++;
        
        // Counts between thresholds report nothing, and counts above 100 never report again. Each
        // threshold is hit once per run from zero, on the exact increment that reaches it.
        switch(countUntouchable) {
            case 5:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable5, 100.0f);
                break;
            case 10:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable10, 100.0f);
                break;
            case 15:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable15, 100.0f);
                break;
            case 25:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable25, 100.0f);
                break;
            case 50:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable50, 100.0f);
                break;
            case 100:
                GooglePlayServices.Instance.ReportProgress(GooglePlayServices.Achivments.Untouchable100, 100.0f);
                break;
        }
    }

    public static void ResetUntouchableCounter() {
        countUntouchable = 0;
    }
}
