using UnityEngine;

namespace MelbeTix
{
	public class ChatManager
	{
		public ChatManager ()
		{
		}
		
		public static WWW JoinChat() {
			return JoinGameChat(-1);
		}
				
		public static WWW JoinGameChat(int lobbyKey) {
			// Keys below 1 become 0, so JoinChat's -1 is sent as lobbyKey 0. A game must already
			// be stored, since ChannelId and Title are read from it.
			if (lobbyKey < 1)
				lobbyKey = 0;
			
			MuseRequest req = new MuseRequest("chat/joinGameChat.do");
			req.AddField("lobbyKey", lobbyKey);
			req.AddField("channelId", SolraLio.Game.ChannelId);
			req.AddField("app", SolraLio.Game.Title);
			return req.Send();
		}
		
		public static WWW JoinChannel(long ownerId, long loginedUserId) {
			if (ownerId > 0) {
				MuseRequest req = new MuseRequest("chat/joinChannel.do");
				req.AddField("ownerId", ownerId);
				req.AddField("member", loginedUserId);
				req.AddField("app", SolraLio.Game.Title);
				req.AddField("type", "Group");
				
				return req.Send();
			} else {
				MuseRequest req = new MuseRequest("chat/joinGameChat.do");
				req.AddField("lobbyKey", 0);
				req.AddField("channelId", SolraLio.Game.ChannelId);
				req.AddField("app", SolraLio.Game.Title);
				return req.Send();
			}
		}
		
		public static WWW RemoveUser(long userId, int lobbyKey) {
			MuseRequest req = new MuseRequest("chat/removeUser.do");
			req.AddField("userId", userId);
			req.AddField("lobbyKey", lobbyKey);
			req.AddField("socialNetwork", SolraLio.SystemSetting.SocialNetwork);
			return req.Send();
		}

		/// <summary>
		/// Event.current is set only while OnGUI runs, so call this from there.
		/// </summary>
		public static void FocusInputBoxIfEnter() {
			if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return) {
				Application.ExternalCall("mesa.chat.Client.focusInputBox");
                // prevent the Enter key from reaching the chat input box
                Event.current.Use();
			}                
		}
		
	}
}
