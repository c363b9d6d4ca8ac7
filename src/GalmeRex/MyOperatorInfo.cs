/*
 * Holds an invite code, an expiration flag, and team and leader identifiers together.
 */
namespace DraroRio.GalmeRex
{
  public  class MyOperatorInfo
    {
        public string InviteCode { get; set; }
        public bool expiration { get; set; }

        public string teamId { get; set; }
        public string leaderId { get; set; }
    }
}
