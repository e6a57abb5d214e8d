/*
 * Holds UDP header and data byte arrays alongside a Mutex.
 */
using System.Threading;


public struct UDP_Member{						// Udpメンバー
	public byte[]   UDPHEADER;
	public byte[]   UDPDATA;
	public Mutex	_mutex;
}
