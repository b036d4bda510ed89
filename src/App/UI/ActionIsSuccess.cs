/*
 * Declares a callback shape that reports only whether an action succeeded.
 */
namespace App.UI
{
    public delegate void ActionIsSuccess(bool isSuccess);
}
