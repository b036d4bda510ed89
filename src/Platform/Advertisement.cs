/*
 * Declares a callback delegate that receives one ADS_RESULT value.
 */
using App.Enum;
namespace Platform
{
    public delegate void OnAdvResult(App.Enum.ADS_RESULT result);
}
