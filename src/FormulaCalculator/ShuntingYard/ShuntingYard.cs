/*
 * Converts infix tokens to postfix order with the shunting-yard method, using an operator stack
 * and an output queue kept in fields. Each call clears both. Tokens are handled one at a time
 * until one fails: operands go straight to the queue, while functions, operators and parentheses
 * pass through the stack. Errors are recorded as error tokens in the queue, and success means the
 * queue ends with none.
 */
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.ShuntingYard
{
    public class ShuntingYard
    {
        #region Public Methods

        /// <summary>
        /// Converts the infix formula in ordinary (english) notation into a lovely, convenient postfix RPN notation (sweet).
        /// Returns true if successful, outputs resulting postfix notation in rpnQueue, otherwise false and return information
        /// about error in rpnQueue
        /// </summary>
        public bool ToPostfix(InfixTokens infixTokens, out PostfixTokens postfixTokens)
        {
            // Both collections are fields that persist between calls, so clearing them keeps
            // tokens from an earlier formula out of this result.
            _operatorStack.Clear();
            _rpnQueue.Clear();
            Convert(infixTokens);
            postfixTokens = _rpnQueue;
            // The result is taken from the queue contents, not from Convert's return value,
            // because every failure path leaves an error token in the queue.
            return postfixTokens.All(x => !x.HasError);
        }

        #endregion

        #region Private Methods

        private int StackPrecedence
        {
            get
            {
                if (_operatorStack.Count > 0)
                {
                    return _operatorStack.Peek().GetPresedence();
                }
                // An empty stack reports int.MaxValue, so no incoming operator's precedence can
                // satisfy the pop test in CanOperatorStackBePoped, and popping stops.
                return int.MaxValue;
            }
        }

        private OperatorType? StackOperatorType
        {
            get
            {
                if (_operatorStack.Count > 0)
                {
                    return _operatorStack.Peek().OperatorType;
                }
                return null;
            }
        }

        /// <summary>
        /// Translates from ordinary (english) notation to postfix RPN notation
        /// </summary>
        private bool Convert(InfixTokens infixTokens)
        {
            bool result = true;
            int tokenCount = 0;
            // The loop stops at the first token whose handler returns false, so at most one error
            // is normally added.
            while (result && tokenCount < infixTokens.Count)
            {
                result = HandleToken(infixTokens[tokenCount++]);
            }
            // The stack is flushed only after a clean pass, so an early error is not followed by
            // parenthesis errors from leftover stack entries.
            if (result) 
            {
                FlushOperatorStack();
            }
            return !QueueErrorsExist();
        }

        /// <summary>
        /// Processes token
        /// </summary>
        private bool HandleToken(IToken token)
        {
            // Once the queue holds an error, each further token is refused.
            if (QueueErrorsExist())
            {
                return false;
            }
            if (token.HasError)
            {
                return HandleError(token);
            }
            if (token.IsOperand())
            {
                return HandleOperand(token);
            }
            if (token.IsFunction())
            {
                return HandleFunction((FunctionOperator)token);
            }
            if (token.IsOperator())
            {
                return HandleOperator((IOperator)token);
            }
            // A token that is not an error, operand, function or operator is replaced by an error
            // token carrying its symbol and type.
            _rpnQueue.Enqueue(Token.ErrorToken(string.Format(Resources.FormulaCalculator.UnknownToken, token.Symbol, token.Type)));
            return !QueueErrorsExist();
        }

        private bool HandleError(IToken token)
        {
            _rpnQueue.Enqueue(token);
            return !QueueErrorsExist();
        }

        private bool HandleOperand(IToken token)
        {
            _rpnQueue.Enqueue(token);
            return !QueueErrorsExist();
        }

        private bool HandleFunction(FunctionOperator functionOperator)
        {
            _operatorStack.Push(functionOperator);
            return !QueueErrorsExist();
        }

        private bool HandleOperator(IOperator op)
        {
            if (op.IsLeftParenthesis())
            {
                return HandleLeftParenthesis(op);
            }
            if (op.IsRightParenthesis())
            {
                return HandleRightParenthesis(op);
            }
            // Pops every stacked operator that must be applied before op, then stacks op. For a -
            // b - c, the second '-' pops the first, giving a b - c -.
            while (CanOperatorStackBePoped(op))
            {
                _rpnQueue.Enqueue(_operatorStack.Pop());
            }
            _operatorStack.Push(op);
            return !QueueErrorsExist();
        }

        /// <summary>
        /// A stacked operator is popped when its precedence value is less than or equal to the
        /// incoming one's (strictly less for right-to-left operators), so a smaller value binds
        /// tighter and right-to-left chains such as a ^ b ^ c stay stacked.
        /// </summary>
        private bool CanOperatorStackBePoped(IOperator nextOperator)
        {
            return
                (nextOperator.GetAssociativity() == OperatorAssociativity.LeftToRight && nextOperator.GetPresedence() >= StackPrecedence) ||
                (nextOperator.GetAssociativity() == OperatorAssociativity.RightToLeft && nextOperator.GetPresedence() > StackPrecedence);
        }

        private bool HandleLeftParenthesis(IOperator leftParenthesis)
        {
            _operatorStack.Push(leftParenthesis);
            return !QueueErrorsExist();
        }

        private bool HandleRightParenthesis(IOperator rightParenthesis)
        {
            // Moves operators to the output until the matching left parenthesis reaches the top of
            // the stack.
            OperatorType? stackOperatorType = StackOperatorType;
            while(stackOperatorType.HasValue && stackOperatorType.Value != OperatorType.LeftParenthesis)
            {
                _rpnQueue.Enqueue(_operatorStack.Pop());
                stackOperatorType = StackOperatorType;
            }
            // Emptying the stack without finding a left parenthesis means this right parenthesis
            // has no partner.
            if (_operatorStack.Count == 0)
            {
                _rpnQueue.Enqueue(Token.ErrorToken(Resources.FormulaCalculator.MismatchingParenthesis));
                return false;
            }
            _operatorStack.Pop();
            // A function stacked just below the removed parenthesis owns that argument list, so it
            // is output next. For f(a), the output is a f.
            if (_operatorStack.Count > 0 && _operatorStack.Peek().IsFunction())
            {
                _rpnQueue.Enqueue(_operatorStack.Pop());
            }
            return !QueueErrorsExist();
        }

        private bool FlushOperatorStack()
        {
            while (_operatorStack.Count > 0)
            {
                IOperator op = _operatorStack.Pop();
                // Any parenthesis still stacked at the end never found its partner, so it becomes
                // an error instead of being output.
                if (op.IsLeftParenthesis() || op.IsRightParenthesis())
                {
                    _rpnQueue.Enqueue(Token.ErrorToken(Resources.FormulaCalculator.MismatchingParenthesis));
                }
                else
                {
                    _rpnQueue.Enqueue(op);
                }
            }
            return !QueueErrorsExist();
        }

        private bool QueueErrorsExist()
        {
            return _rpnQueue.Any(x => x.HasError);
        }

        #endregion

        #region Private Data members

        /// <summary>
        /// The stack holds functions, operators and left parentheses waiting for output, and the
        /// queue holds the postfix result that ToPostfix returns.
        /// </summary>
        private Stack<IOperator>    _operatorStack  = new Stack<IOperator>();
        private PostfixTokens       _rpnQueue  = new PostfixTokens();

        #endregion
    }
}
