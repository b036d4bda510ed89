/*
 * Sends character and weapon combat power as strings; the response has no fields.
 */
namespace App.Net
{
    //==================================================================================
    //	전투력 갱신
    //==================================================================================
    public class FightPowerSet
    {
        public class Req : ReqBase
        {
            public string characterPower;
            public string weaponPower;

            public Req()
            {
                api = "_fight_power_set";
                // ignoreQueue is set only by this request among these files; the others set just
                // their api name.
                ignoreQueue = true;
            }
        }

        public class Ack : AckBase
        { }
    }
}
