/*
 * Abstract base for scanners whose yylex yields successive integer token codes.
 */
namespace Velvotra.MailCore {
public abstract class ScanBase {

	public abstract int yylex();

	protected virtual bool yywrap() { return true ; }
}
}
