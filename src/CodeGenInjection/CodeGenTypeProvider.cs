/*
 * Provides a TypeProvider built over typeof(Type) whose four parse overrides have empty bodies.
 * Parse therefore walks fields, properties, methods and constructors in that order yet collects no
 * members. Parent is resolved lazily through the DescriptionProvider and cached after the first
 * read.
 */
using System;
using System.Linq;
using Injection;

namespace CodeGenInjection
{
	public class CodeGenTypeProvider : TypeProvider
	{
		private bool _parentRequested;
		private TypeProvider _parent;

		public CodeGenTypeProvider( DescriptionProvider provider )
			: base( provider, typeof( Type ) )
		{
		}

		public override void Parse( MemberKind kind = MemberKind.All )
		{
			// Parse passes typeof(Type) to every hook rather than reading this.Type.
			var t = typeof( Type );
			var p = this.DescriptionProvider;
			this.ParseFields( t, kind, p );
			this.ParseProperties( t, kind, p );
			this.ParseMethods( t, kind, p );
			this.ParseConstructors( t, kind, p );
		}

		public override TypeProvider Parent
		{
			get
			{
				if( !_parentRequested )
				{
					// Set before the lookup so a null result is cached too, and later reads never
					// query the provider again.
					_parentRequested = true;
					var pt = this.Type.BaseType;
					if( pt != null && pt != ObjectType )
						if( this.BaseType == null || this.BaseType != pt )
							_parent = this.DescriptionProvider.GetProvider( pt );
				}
				return _parent;
			}
		}

		#region Parse

		protected override void ParseFields( Type type, MemberKind kind , DescriptionProvider provider )
		{
		}

		protected override void ParseProperties( Type type, MemberKind kind ,DescriptionProvider provider )
		{
		}

		protected override void ParseMethods( Type type, MemberKind kind,DescriptionProvider provider )
		{
		}

		protected override void ParseConstructors(Type type, MemberKind kind, DescriptionProvider provider)
		{
        }

		#endregion
	}
}
