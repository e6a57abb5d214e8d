/// <summary>
/// Declares twelve short constants numbered 0 through 11, one per boss entry, plus TEXT_MAX, which
/// equals that count and so can serve as the exclusive bound of a table indexed by them.
/// </summary>
public class BossNameText
{
    public const short	GORILLA		      = 0;
    public const short	WORM		          = 1;
    public const short	TIGER		          = 2;
    public const short	IGUANA		      = 3;
    public const short	DINO		          = 4;
    public const short	HUMAN		          = 5;
    public const short	EAGLE		          = 6;
    public const short	BEE		          = 7;
    public const short	TOWER		          = 8;
    public const short	YADOKARI	      = 9;
    public const short	RAY		          = 10;
    public const short	SCARAB	      = 11;
	  
    public const short	TEXT_MAX	      = 12;
}
