/*
 * Holds an operator account record; the expiration and creation times are plain strings, so no
 * date format is enforced.
 */
using Api.Framework.Tools;

namespace DraroRio.Entitys
{
    public class fl_operator_info : base_model
    {
        public int SNumber { get; set; }
        public string Account { get; set; }
        public string Expiration { get; set; }
        public string InviteCode { get; set; }
        public string TeamId { get; set; }
        public string CreateTime { get; set; }
    }
}
