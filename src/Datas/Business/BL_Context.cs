/*
 * Bundles one instance of each API endpoint group; each is created once with the context and
 * exposed read-only, so callers share them.
 */
using EVRINO.PlayHelper.Datas.Business;

namespace EVRINO.PlayHelper.Datas.Business
{
	public class BL_Context
	{
		public Business.Chats Chats { get; } = new Business.Chats();
		public Business.Talks Talks { get; } = new Business.Talks();
		public Clients Clients { get; } = new Clients();
		public ConsoleTypes Console_Types { get; } = new ConsoleTypes();
		public KeyTypes KeyTypes { get; } = new KeyTypes();
		public Requests Requests { get; } = new Requests();
	}
}
