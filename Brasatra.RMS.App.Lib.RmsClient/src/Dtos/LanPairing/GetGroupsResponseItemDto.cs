/*
 * One entry of the GetGroups list; Name starts empty rather than null, and omitted numbers and
 * flags read as 0 or false.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetGroupsResponseItemDto
    {
        public int Id { get; set; }
        public bool IsRoot { get; set; }
        public int ParentGroupId { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
