/*
 * Filters chat text against regex lists from NGword, masking NG words while leaving the protected
 * "ok" words untouched. The text is also scanned for domain-like fragments. split_ok breaks the
 * text into an array that alternates segment, ok word, segment, and so on, with ok words at odd
 * indexes. The masking entry points therefore process only even indexes and rebuild the text with
 * Join. Name checks run the general NG list first and then the name-only list.
 */
using UnityEngine;

using System.Text.RegularExpressions;
public class RegularCheck {

	/// <summary>
	/// Returns true if any NG pattern replaced text in any non-ok segment.
	/// </summary>
	public static bool NG_to_xxx( ref string StChat,string STRxxx )
	{
		bool	chg_ok=false;
		string[]	ST_split = split_ok( StChat );

		for( int i = 0; i < ST_split.Length; i+=2 ) {

			chg_ok |= NG_to_xxx_one( ref ST_split[i],STRxxx );
		}

		StChat = string.Join( string.Empty, ST_split );

		return ( chg_ok );

	}

	/// <summary>
	/// Each match is replaced by STRx repeated to the length of the pattern's first match in that
	/// segment.
	/// </summary>
	public static bool NG_to_LENx( ref string StChat,string STRx )
	{
		bool	chg_ok=false;
		string[]	ST_split = split_ok( StChat );

		for( int i = 0; i < ST_split.Length; i+=2 ) {
			chg_ok |= NG_to_LENx_one( ref ST_split[i],STRx );
		}

		StChat = string.Join( string.Empty, ST_split );

		return ( chg_ok );

	}

	public static bool NGNAME_is_match( string StName )
	{
		if( NG_is_match( StName ) ) { return ( true ); }
		bool	match_FLG=false;

		for( int i = 0; i < NGword.GetCount_name(); i++) {
			if( Regex.IsMatch( StName, NGword.Get_name(i), RegexOptions.IgnoreCase ) )
			{
				match_FLG=true;
				break;
			}
		}
		return( match_FLG );
	}

	// 回避用単語に分割
	public static string[] split_ok( string StChat )
	{
		// String.Split drops the separators, so the code tracks pos through the original text to
		// recover which ok word sat after each segment. Where several match at pos, the first one
		// in list order wins. For example, "aOKb" with ok word "OK" becomes ["a","OK","b"].
		string[] ST_ok	= NGword.Get_ok();
		string[] ST_split = StChat.Split( ST_ok, System.StringSplitOptions.None );
		// With no ok word found, the single-element split is returned unchanged.
		if( ST_split.Length <= 1 ) { return( ST_split ); }

		// n segments plus n-1 separators gives 2n-1 slots. The last segment is placed first
		// because the loop below stops before it.
		string[] ST_split2 = new string[ST_split.Length*2-1];
		ST_split2[(ST_split.Length-1)*2]	= ST_split[ST_split.Length-1];
		int pos=0;

		for( int i = 0; i < ST_split.Length-1; i++) {

			ST_split2[i*2] = ST_split[i];
			ST_split2[i*2+1] = string.Empty;
			pos += ST_split[i].Length;

			for( int j = 0; j < ST_ok.Length; j++) {
				// Skips ok words that would run past the end, so Substring cannot go out of range.
				if( StChat.Length < pos+ST_ok[j].Length ) { continue; }
				if( string.Compare( StChat.Substring( pos, ST_ok[j].Length ), ST_ok[j] )== 0  )
				{
					ST_split2[i*2+1]	= ST_ok[j];
					pos += ST_ok[j].Length;
					break;
				}
			}
		}

		return( ST_split2 );

	}

	public static bool NG_to_xxx_one( ref string StChat,string STRxxx )
	{
		bool	chg_ok=false;
		for( int i = 0; i < NGword.GetCount(); i++) {
			// Patterns are applied in sequence, so each later pattern sees text that earlier ones
			// already replaced.
			if( Regex.IsMatch( StChat, NGword.Get(i), RegexOptions.IgnoreCase ) )
			{
				StChat = Regex.Replace( StChat, NGword.Get(i), STRxxx, RegexOptions.IgnoreCase  );
				chg_ok=true;
			}
		}
		return( chg_ok );

	}

	public static bool NG_to_LENx_one( ref string StChat,string STRx )
	{
		bool	chg_ok=false;
		for( int i = 0; i < NGword.GetCount(); i++) {
			// A zero-length result covers both no match and a zero-width match, and both are
			// skipped.
			int work = Regex.Match( StChat, NGword.Get(i), RegexOptions.IgnoreCase ).Length ;
			if( work > 0 )
			{
				string[] NGstring = new string[ work ];
				for( int j = 0; j < work; j++ ) { NGstring[j]=STRx; }

				string NGstring2 = string.Join( string.Empty, NGstring );

				StChat = Regex.Replace( StChat, NGword.Get(i), NGstring2, RegexOptions.IgnoreCase  );
				chg_ok=true;
			}
		}
		return( chg_ok );
	}

	public static bool NG_is_match( string StChat )
	{
		bool	match_FLG=false;

		for( int i = 0; i < NGword.GetCount(); i++) {
			if( Regex.IsMatch( StChat, NGword.Get(i), RegexOptions.IgnoreCase ) )
			{
				match_FLG=true;
				break;
			}
		}
		return( match_FLG );
	}

	public static bool NG_is_match( string StChat, string RegWord )
	{
		if( Regex.IsMatch( StChat, RegWord, RegexOptions.IgnoreCase ) )
		{
			return( true );
		}
		return( false );
	}
	
	public static void Change_NG( ref string StChat,string RegWord )
	{
		StChat = Regex.Replace( StChat, RegWord, "xxx", RegexOptions.IgnoreCase  );
	}

	/// <summary>
	/// Splits on the domain strings and masks the run of host-like characters just before each
	/// domain. For each segment, the last four characters are tested. If all are letters, digits,
	/// '.', '_' or '-', they become "????". The trailing host run in the rest of the segment
	/// shrinks to one '?' and is padded back with up to 8 more, and the domain itself becomes '?'
	/// of equal length. For example, "visit myhost" followed by domain D becomes "visit ??" +
	/// "????" + '?' for each character of D. Returns true only if some segment was masked.
	/// </summary>
	public static bool Domain_to_xxx( ref string StChat )
	{
		bool HitFLG = false;
		string[]	ST_ok	= NGword.Get_domain();
		string[] ST_split = StChat.Split( ST_ok, System.StringSplitOptions.None );
		if( ST_split.Length <= 1 ) { return( false ); }

		// Each domain occurrence takes three slots (head, four-character tail, domain), plus one
		// slot for the final segment, which is copied unchanged.
		string[] ST_split2 = new string[(ST_split.Length-1)*3+1];
		ST_split2[(ST_split.Length-1)*3]	= ST_split[ST_split.Length-1];
		int pos=0;

		for( int i = 0; i < ST_split.Length-1; i++) {

			bool FLG=false;
			if( ST_split[i].Length <= 4 )
			{
				ST_split2[i*3]	= string.Empty;
				ST_split2[i*3+1]= ST_split[i];
			}
			else
			{
				ST_split2[i*3]	= ST_split[i].Substring(0,ST_split[i].Length-4);
				ST_split2[i*3+1]= ST_split[i].Substring(ST_split[i].Length-4);
			}
			pos += ST_split[i].Length;

			// A segment shorter than four characters is never masked, and its domain is kept as
			// written.
			if (ST_split[i].Length >= 4)
			{
				if (Regex.IsMatch(ST_split2[i*3+1], "^[a-zA-Z0-9\\._-][a-zA-Z0-9\\._-][a-zA-Z0-9\\._-][a-zA-Z0-9\\._-]$", RegexOptions.IgnoreCase))
				{
					ST_split2[i*3+1] = "????";
					FLG = true;
					HitFLG = true;

					// work is the number of characters the regex removed, capped at 8 so the
					// padding Substring stays within its literal.
					int work = ST_split2[i * 3].Length;
					ST_split2[i*3] = Regex.Replace( ST_split2[i*3], "([a-zA-Z0-9])+([a-zA-Z0-9\\._-])*$", "?" , RegexOptions.IgnoreCase );
					work -= ST_split2[i*3].Length;
					if (work > 8)
					{
						work = 8;
					}
					if (work > 0)
					{
						ST_split2[i*3] += "????????".Substring(0, work);
					}
				}
			}

			for( int j = 0; j < ST_ok.Length; j++) {
				if( StChat.Length < pos+ST_ok[j].Length ) { continue; }
				if( string.Compare( StChat.Substring( pos, ST_ok[j].Length ), ST_ok[j] )== 0  )
				{
					if (FLG)
					{
						// Masks the domain with a run of '?' the same length as the domain string.
						ST_split2[i*3+2] = "????????????????????????????????".Substring(0, ST_ok[j].Length);
					}
					else
					{
						ST_split2[i*3+2]= ST_ok[j];
					}
					pos += ST_ok[j].Length;
					break;
				}
			}
		}

		StChat = string.Join( string.Empty, ST_split2 );

		return( HitFLG );

	}
}
