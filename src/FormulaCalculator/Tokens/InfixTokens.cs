namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System.Collections.Generic;

    /// <summary>
    /// Container class for list of infix tokens.
    /// </summary>
    public class InfixTokens : List<IToken>
    {
    }
}
