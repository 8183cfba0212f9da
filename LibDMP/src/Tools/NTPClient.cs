using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace LibDMP.Tools
{
	/// <summary>
	/// Synchronisation de l'horloge système sur un serveur de temps (SNTP)
	/// </summary>
	public static class NTPClient
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct SYSTEMTIME
		{
			public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool SetSystemTime(ref SYSTEMTIME st);

		/// <summary>
		/// Demande l'heure au serveur et règle l'horloge (API Windows).
		/// </summary>
		/// <returns>false sur tout échec (serveur muet, horloge non modifiable)</returns>
		public static bool SynchronisationHorloge(string Serveur)
		{
			try
			{
				DateTime Heure = DemanderHeure(Serveur);
				SYSTEMTIME st = new SYSTEMTIME
				{
					wYear = (ushort)Heure.Year, wMonth = (ushort)Heure.Month, wDayOfWeek = (ushort)Heure.DayOfWeek,
					wDay = (ushort)Heure.Day, wHour = (ushort)Heure.Hour, wMinute = (ushort)Heure.Minute,
					wSecond = (ushort)Heure.Second, wMilliseconds = (ushort)Heure.Millisecond
				};
				return SetSystemTime(ref st);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Requête SNTP (RFC 4330) : heure UTC de transmission du serveur
		/// </summary>
		private static DateTime DemanderHeure(string Serveur)
		{
			byte[] Message = new byte[48];
			Message[0] = 0x1B; // LI 0, version 3, mode client

			using (UdpClient Client = new UdpClient())
			{
				Client.Client.ReceiveTimeout = 3000;
				Client.Connect(Serveur, 123);
				Client.Send(Message, Message.Length);
				IPEndPoint Distant = null;
				Message = Client.Receive(ref Distant);
			}
			if (Message.Length < 48)
				throw new InvalidOperationException("Reponse NTP invalide.");

			ulong Secondes = ((ulong)Message[40] << 24) | ((ulong)Message[41] << 16) | ((ulong)Message[42] << 8) | Message[43];
			ulong Fraction = ((ulong)Message[44] << 24) | ((ulong)Message[45] << 16) | ((ulong)Message[46] << 8) | Message[47];
			double Millisecondes = Secondes * 1000.0 + Fraction * 1000.0 / 0x100000000L;
			return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Millisecondes);
		}
	}
}
