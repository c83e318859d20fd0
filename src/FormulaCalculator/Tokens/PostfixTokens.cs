namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System.Collections.Generic;

    /// <summary>
    /// Container class for postfix tokens. 
    /// </summary>
    public class PostfixTokens : Queue<IToken>
    {
    }
}
