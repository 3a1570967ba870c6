/*
 * Declares the four-value FeedbackState enum, whose members run from Inactive to Feedback.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Tasks;

namespace nfc_Commander.Helpers
{
    public enum FeedbackState
    {
        Inactive,
        FirstReview,
        SecondReview,
        Feedback
    }
}
