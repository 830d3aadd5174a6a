namespace Velvotra.MailCore {
/// <summary>
/// Stands for the generated header scanner: splits a header block into names, values and the
/// blank line that ends it.
/// </summary>
public class Scanner : ScanBase {

	public enum Token { EOF = 0, IDENTIFIER = 1, STRING_VALUE = 2, EOHDR = 3 }

	private string _source;
	private int _pos;
	private bool _inValue;
	private string _yytext;

	public string yytext {
		get { return _yytext; }
	}

	public void SetSource(string source, int offset) {
		_source = source;
		_pos = offset;
		_inValue = false;
	}

	public override int yylex() {
		if (_pos >= _source.Length && yywrap()) return (int)Token.EOF;
		int start = _pos;
		// Пустая строка - конец заголовка
		if (!_inValue && string.CompareOrdinal(_source, _pos, "\r\n", 0, 2) == 0) {
			_pos += 2;
			_yytext = "\r\n";
			return (int)Token.EOHDR;
		}
		int end = _source.IndexOf("\r\n", _pos);
		end = end < 0 ? _source.Length : end + 2;
		// Имя заголовка до двоеточия, продолжение строки начинается с пробела или табуляции
		if (!_inValue && _source[_pos] != ' ' && _source[_pos] != '\t') {
			int colon = _source.IndexOf(':', _pos, end - _pos);
			if (colon > 0) {
				_pos = colon + 1;
				_inValue = true;
				_yytext = _source.Substring(start, _pos - start);
				return (int)Token.IDENTIFIER;
			}
		}
		_inValue = false;
		_pos = end;
		_yytext = _source.Substring(start, end - start);
		return (int)Token.STRING_VALUE;
	}
}
}
