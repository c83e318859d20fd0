/*
 * Evaluates postfix tokens with a stack of operands. Each operand is pushed; each operator pops as
 * many operands as it takes and pushes its result. Processing stops at the first error. The stack
 * is an instance field cleared at the start of every Evaluate, so one instance cannot serve two
 * evaluations at once. The result is an empty operand, an error operand, an invalid-formula error
 * when several values remain, or the single remaining value.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Resources;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation
{
    public class PostfixEvaluator
    {
        private Stack<IOperand> _stack = new Stack<IOperand>();

        /// <summary>
        /// Evaluates a collection of postfix tokens.
        /// </summary>
        /// <param name="tokens">
        /// The collection of postfix tokens to evaluate.
        /// </param>
        /// <returns>
        /// The result of the evaluation as an operand.
        /// </returns>
        public IOperand Evaluate(PostfixTokens tokens)
        {
            _stack.Clear();
            // Dequeue consumes the caller's tokens; after an error, the unprocessed ones stay in
            // the collection.
            while (tokens.Count > 0 && HandleToken(tokens.Dequeue())) { }
            if(!_stack.Any())
            {
                return Operand.Empty();
            }
            if(StackErrorsExist())
            {
                return _stack.First(x => x.HasError);
            }
            // Leftover values mean operators are missing: the tokens 2 3 with no operator leave
            // two operands and give InvalidFormula.
            return _stack.Count != 1 ? Operand.ErrorOperand(Resources.FormulaCalculator.InvalidFormula) : _stack.Pop();
        }

        private bool HandleToken(IToken token)
        {
            if(StackErrorsExist())
            {
                return false;
            }
            if(token.HasError)
            {
                _stack.Push(Operand.ErrorOperand(token.Error));
                return false;
            }
            return token.IsOperand() ? HandleOperand(token as IOperand) : HandleOperator(token as IOperator);
        }

        private bool HandleOperand(IOperand operand)
        {
            _stack.Push(operand);
            return !StackErrorsExist();
        }

        private bool HandleOperator(IOperator op)
        {
            Stack<IOperand> arguments;
            if(!GetOperatorArguments(op.NumberOfArguments, out arguments))
            {
                return false;
            }

            IOperand result = op.Evaluate(arguments);
            _stack.Push(result);

            return !StackErrorsExist();
        }

        private bool StackErrorsExist()
        {
            return _stack.Any(x => x.HasError);
        }

        private bool GetOperatorArguments(int argumentCount, out Stack<IOperand> argumentStack)
        {
            argumentStack = new Stack<IOperand>();
            if(StackErrorsExist())
            {
                return false;
            }
            // Too few operands, such as a + after a single 4, pushes an error so that Evaluate
            // returns it.
            if(_stack.Count < argumentCount)
            {
                _stack.Push(Operand.ErrorOperand(Resources.FormulaCalculator.InvalidFormula));
                return false;
            }

            // Popping into a new stack restores the original order: for 5 3 -, 3 then 5 are
            // popped, leaving 5 on top for the operator.
            for(int i = 0; i < argumentCount; i++)
            {
                argumentStack.Push(_stack.Pop());
            }
            return true;
        }
    }
}
