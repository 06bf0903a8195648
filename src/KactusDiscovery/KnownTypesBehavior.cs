namespace KactusDiscovery {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.ServiceModel.Description;

	/// <summary>
	/// Hands each operation's ServiceKnownTypes to its serializer. Mono gives a synchronous
	/// operation's serializer none of them, so an object[] inside an object fails without this.
	/// </summary>
	public class KnownTypesBehavior : DataContractSerializerOperationBehavior {
		private readonly OperationDescription operacion;

		public KnownTypesBehavior(OperationDescription operation) : base(operation) {
			operacion = operation;
		}

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes) {
			return new DataContractSerializer(type, name, ns, knownTypes.Concat(operacion.KnownTypes));
		}

		/// <summary>
		/// Replaces the serializer behaviour of every operation of the contract, on either side.
		/// </summary>
		public static void Aplicar(ContractDescription contract) {
			foreach (OperationDescription operation in contract.Operations) {
				operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				operation.Behaviors.Add(new KnownTypesBehavior(operation));
			}
		}
	}
}
