/*
 * Holds one method's name, type, access, and header and brace line numbers. It also holds a
 * Variable list and flags for whether a return variable or a return comparison was found, with the
 * returned names.
 */
using System.Collections.Generic;

public class Method {
    public string name;
    public string type;
    public string access;

    public int openingBraceLine;
    public int closingBraceLine;
    public int headerLine;
    
    public List<Variable> variables;

    public bool returnVariableFound;
    public List<string> returning;

    public bool returnComparisonFound;

    /// <summary>
    /// The constructor never sets access, and methodHeaderLine is stored as headerLine.
    /// </summary>
    public Method(string name, string type, int methodHeaderLine, 
        int openingBraceLine, int closingBraceLine, bool returnVariableFound, 
        List<string> returnVariableNames, bool returnComparisonFound) {

        this.name = name;
        this.type = type;
        this.openingBraceLine = openingBraceLine;
        this.closingBraceLine = closingBraceLine;
        this.headerLine = methodHeaderLine;

        this.returnVariableFound = returnVariableFound;
        // The list is kept by reference, so later changes to the caller's list show up here.
        this.returning = returnVariableNames;

        this.returnComparisonFound = returnComparisonFound;
        // The variables list always starts empty.
        this.variables = new List<Variable>();
    }
}
