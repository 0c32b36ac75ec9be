/*
 * Stores the header, opening-brace and closing-brace line numbers of a for or foreach, plus a list
 * of Variable entries.
 */
using System.Collections.Generic;

public class ForForeach {
    public int headerLine;
    public int openingBraceLine;
    public int closingBraceLine;

    /// <summary>
    /// The constructor sets this to a new empty list.
    /// </summary>
    public List<Variable> variables;

    public ForForeach(int headerLine, int openingBraceLine, int closingBraceLine) {
        this.headerLine = headerLine;
        this.openingBraceLine = openingBraceLine;
        this.closingBraceLine = closingBraceLine;
        this.variables = new List<Variable>();
    }
}
