/*
 * Declares a factory that supplies the list of tokenizers a formula calculator uses.
 */
using System.Collections.Generic;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator
{
    public interface ITokenizerFactory
    {
        IList<ITokenizer> CreateTokenizers();
    }
}
