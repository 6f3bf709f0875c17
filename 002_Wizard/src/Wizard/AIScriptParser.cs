/*
 * Defines the tokens of the AI script language in two forms. AIScriptToken is one mutable class
 * whose Type decides which of its fields matter; AIScriptTokenBase is a hierarchy with one
 * subclass per kind of token. translateIntoTokenBase and ConvertToAIScriptToken convert between
 * the two forms, so each kind must be handled in both directions. Both forms report the same
 * Priority for each type, which is used to order operators.
 */
using UnityEngine;
namespace Wizard
{
	public class AIScriptToken{
		public AIScriptToken(AIScriptTokenType type){
			this.Type = type;
			this.Value = 0;
			this.FuncType = AIScriptTokenFuncType.NONE;
			this.VariableType = AIScriptTokenVariableType.NONE;
		}

		public AIScriptToken(float value){
			this.Type = AIScriptTokenType.NUMERIC;
			this.Value = value;
			this.Int_Value = 0;
			this.FuncType = AIScriptTokenFuncType.NONE;
			this.VariableType = AIScriptTokenVariableType.NONE;
		}

		public AIScriptToken(AIScriptTokenArgType arg){
			this.Type = AIScriptTokenType.ARG;
			this.Value = (int)arg;
			this.Int_Value = 0;
			this.FuncType = AIScriptTokenFuncType.NONE;
			this.VariableType = AIScriptTokenVariableType.NONE;
		}

		public AIScriptToken(AIScriptTokenFuncType funcType, int refNum){
			this.Type = AIScriptTokenType.FUNC;
			this.Value = refNum;
			this.Int_Value = 0;
			this.FuncType = funcType;
			this.VariableType = AIScriptTokenVariableType.NONE;
		}

		public AIScriptToken(AIScriptTokenVariableType valType){
			this.Type = AIScriptTokenType.VARIABLE;
			this.Value = 0;
			this.Int_Value = 0;
			this.FuncType = AIScriptTokenFuncType.NONE;
			this.VariableType = valType;
		}

		/// <summary>
		/// The id string is parsed with int.Parse, so it must be an integer string or this
		/// constructor throws.
		/// </summary>
		public AIScriptToken(string id){
			this.Type = AIScriptTokenType.ID;
			this.Value = 0;
			this.Int_Value = int.Parse(id);
			this.FuncType = AIScriptTokenFuncType.NONE;
			this.VariableType = AIScriptTokenVariableType.NONE;
		}

		public AIScriptTokenType Type {get;set;}
		/// <summary>
		/// Value carries the number for NUMERIC, the enum value for ARG and the reference number
		/// for FUNC. Int_Value carries the parsed id for ID.
		/// </summary>
		public float Value{get;set;}
		public int Int_Value{get;set;}
		public AIScriptTokenFuncType FuncType{get;set;}
		public  AIScriptTokenVariableType VariableType {get;set;}

		/// <summary>
		/// Higher numbers bind tighter: FUNC is 6, MAX and MIN are 3, MULTI and DIV are 2, PLUS and
		/// MINUS are 0, comparisons are -1 and OR is -2. Unlisted types also get 0.
		/// </summary>
		public int Priority{
			get{
				switch (Type) {
				case AIScriptTokenType.OR:
					return -2;

				case AIScriptTokenType.PLUS:
					return 0;

				case AIScriptTokenType.MINUS:
					return 0;

				case AIScriptTokenType.MULTI:
					return 2;

				case AIScriptTokenType.DIV:
					return 2;

				case AIScriptTokenType.MORE_THAN:
					return -1;

				case AIScriptTokenType.LESS_THAN:
					return -1;

				case AIScriptTokenType.MORE_EQUAL:
					return -1;

				case AIScriptTokenType.LESS_EQUAL:
					return -1;

				case AIScriptTokenType.EQUAL:
					return -1;

				case AIScriptTokenType.MAX:
					return 3;

				case AIScriptTokenType.MIN:
					return 3;

				case AIScriptTokenType.FUNC:
					return 6;

				default:
					return 0;
				}


			}
		}

		/// <summary>
		/// Operator types have no subclass of their own, so any type not listed falls through to
		/// AIScriptOperatorSymbolToken, which keeps only the type.
		/// </summary>
		public AIScriptTokenBase translateIntoTokenBase () {
			switch (this.Type) {
			case AIScriptTokenType.NUMERIC:
				return new AIScriptNumericToken (this.Value);
			case AIScriptTokenType.ARG:
				// The argument enum was stored as a float, so it is cast back through int to
				// recover the enum value.
				return new AIScriptArgumentToken ((AIScriptTokenArgType)(int)this.Value);
			case AIScriptTokenType.FUNC:
				return new AIScriptFunctionToken(this.FuncType, (int)this.Value);
			case AIScriptTokenType.VARIABLE:
				return new AIScriptVariableToken (this.VariableType);
			case AIScriptTokenType.ID:
				// The id goes back to a string because AIScriptIDToken parses it again.
				return new AIScriptIDToken (this.Int_Value.ToString ());
			default:
				return new AIScriptOperatorSymbolToken (this.Type);
			}

		}
	}

	/// <summary>
	/// Type and Value are read-only after construction; each subclass adds the field that its kind
	/// needs.
	/// </summary>
	public class AIScriptTokenBase {
		protected AIScriptTokenBase(AIScriptTokenType type, float value){
			Type = type;
			Value = value;
		}
		public  AIScriptTokenType Type {get;private set;}
		public float Value{get;private set;}

		/// <summary>
		/// This is the same table as AIScriptToken.Priority. A change to one must be matched in the
		/// other, or converting a token would change the order of operators.
		/// </summary>
		public int Priority{
			get{
				switch (Type) {
				case AIScriptTokenType.OR:
					return -2;

				case AIScriptTokenType.PLUS:
					return 0;

				case AIScriptTokenType.MINUS:
					return 0;

				case AIScriptTokenType.MULTI:
					return 2;

				case AIScriptTokenType.DIV:
					return 2;

				case AIScriptTokenType.MORE_THAN:
					return -1;

				case AIScriptTokenType.LESS_THAN:
					return -1;

				case AIScriptTokenType.MORE_EQUAL:
					return -1;

				case AIScriptTokenType.LESS_EQUAL:
					return -1;

				case AIScriptTokenType.EQUAL:
					return -1;

				case AIScriptTokenType.MAX:
					return 3;

				case AIScriptTokenType.MIN:
					return 3;

				case AIScriptTokenType.FUNC:
					return 6;

				default:
					return 0;
				}


			}
		}

		/// <summary>
		/// Rebuilds the token from Type alone, which is enough for operator tokens; subclasses that
		/// carry data override this.
		/// </summary>
		public virtual AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.Type);
		}
	}

	public class AIScriptOperatorSymbolToken : AIScriptTokenBase {
		public AIScriptOperatorSymbolToken(AIScriptTokenType type)
			: base(type, 0){

		}

	}

	public class AIScriptNumericToken : AIScriptTokenBase {
		public AIScriptNumericToken(float value)
			: base(AIScriptTokenType.NUMERIC, value){

		}

		public override AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.Value);
		}
	}

	public class AIScriptFunctionToken : AIScriptTokenBase {
		public AIScriptTokenFuncType FuncType;

		public AIScriptFunctionToken(AIScriptTokenFuncType funcType, int refNum)
			: base(AIScriptTokenType.FUNC, refNum){
			FuncType = funcType;
		}

		public override AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.FuncType, (int)this.Value);
		}
	}

	public class AIScriptIDToken : AIScriptTokenBase {
		public int ID;

		public AIScriptIDToken(string id)
			: base(AIScriptTokenType.ID, 0){
			ID = int.Parse(id);
		}

		public override AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.ID.ToString());
		}
	}

	public class AIScriptArgumentToken : AIScriptTokenBase {
		public AIScriptTokenArgType ArgumentType;

		public AIScriptArgumentToken(AIScriptTokenArgType arg)
			: base(AIScriptTokenType.ARG, (int)arg){
			ArgumentType = arg;
		}

		public override AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.ArgumentType);
		}
	}

	public class AIScriptVariableToken : AIScriptTokenBase {
		public AIScriptTokenVariableType VariableType;

		public AIScriptVariableToken(AIScriptTokenVariableType valType)
			: base(AIScriptTokenType.VARIABLE, 0){
			VariableType = valType;
		}

		public override AIScriptToken ConvertToAIScriptToken(){
			return new AIScriptToken (this.VariableType);
		}
	}
}
