using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// Passes every stereotype except the listed ones, identified by uuid.
	/// </summary>
	[PredicateConfiguration(inverse: true)]
	public class StereotypeIsElementGroupCompatible : PredicateBase<IStereoType>
	{
		public override bool Invoke(RiaSession session, IStereoType element, string propertyName, string param)
		{
			bool result = false;
			// Uuids are compared in upper case, so the listed values must be written in upper case
			// to match.
			string uuid = element.Uuid.ToString().ToUpper();
			// The expression is true unless the uuid equals one of the listed values; result is
			// always false and only seeds the chain. The non-short-circuit | evaluates every
			// comparison, which gives the same answer as || here. Each comment names the
			// stereotype the uuid below it excludes. Some names appear twice with different uuids,
			// and one uuid appears twice under different names; duplicates change nothing. To
			// exclude another stereotype, add one more uuid comparison inside the negated group.
			return
					// not false
					!(result |
					// not Action Block
					uuid == "3E056EB3-CD58-45C7-976A-585E6423718D" |
					// not Action Block Pin
					uuid == "92518B70-C626-4D83-8CB9-68D0844389AD" |
					// not Activity Diagram
					uuid == "D764BA43-A3E8-4489-8281-3513E852FA1C" |
					// not Activity Diagram Port
					uuid == "D930A73E-74F8-4775-9DE9-A54D6C6DB776" |
					// not Activity Object
					uuid == "EC886867-CADE-4BFC-B449-37C04F74C5F6" |
					// not All
					uuid == "9C1DC7BF-9120-45BF-9BFE-58D058529EE1" |
					// not Assembly Diagram
					uuid == "F03C2DE4-4246-4837-A5DF-695BDDA4FD40" |
					// not Impacted by
					uuid == "F2EAAA67-4BEC-4BD2-BC64-73851EFCCA85" |
					// not Attribute
					uuid == "8949E6DF-ED06-41BD-B960-1A6C2DF00F2F" |
					// not Attribute Value
					uuid == "02AE459B-169F-4042-AD0F-DF35A695B779" |
					// not Block
					uuid == "35BCE8EE-3FB9-43E5-8D7B-2C57EA47A330" |
					// not Block Diagram
					uuid == "FE56EA5F-07C8-406A-94DD-12517A2A36C8" |
					// not Call Behavior Action
					uuid == "786B293B-D9A2-42FD-9D6E-DA704D374340" |
					// not Call Operation Action
					uuid == "60ECE68F-9EA5-478E-B57B-4734EAACB945" |
					// not Change Set
					uuid == "9E61DA6F-46D5-408B-BEBD-C34EDAB0357C" |
					// not Change Set Item
					uuid == "04C297C6-209A-4ADF-89FB-5556C420056B" |
					// not Composition
					uuid == "B937A554-D96F-4DE6-8ED9-32D503E6CE82" |
					// not Composition
					uuid == "F69496D0-91F6-4253-A396-B0FB1D1AE71D" |
					// not Concerns
					uuid == "DC3B2A61-3CFD-48C9-A54B-C970B2FC8833" |
					// not Conditional Node
					uuid == "1FE9BA75-833C-465F-9CBE-9350D6A30C0A" |
					// not Connector Port
					uuid == "8FF4F723-BCBB-4B6F-975F-50F556496954" |
					// not Connector Port Type
					uuid == "3B1091F9-EE81-4951-891C-90F99E5D1D16" |
					// not Constraint
					uuid == "D23780FC-2321-4A41-9137-D330F35B75F0" |
					// not Constraint Block
					uuid == "249FD774-9D8B-4BC5-AC3A-A837793BC433" |
					// not Constraint Parameter
					uuid == "6C72980B-1398-43AE-BE4E-C94908A7546F" |
					// not Control Flow
					uuid == "D9CD488D-C719-4B9C-A48F-B5FDF3571CBA" |
					// not Converged In
					uuid == "BACA63AE-FFD3-44EC-BA2A-3601973403F7" |
					// not Deprecates
					uuid == "138216CE-2FEE-43C4-837D-74F8459DD22C" |
					// not Design Baseline
					uuid == "ADF840D2-549F-4AA7-AB49-35614F0BBB7A" |
					// not Design Set
					uuid == "129103FF-98D6-4F34-BE5E-6F72F999DA23" |
					// not Diagram
					uuid == "B6E07E44-38E6-4A14-9BC0-6E39696FE030" |
					// not Diagram Annotation item
					uuid == "0C8C4120-4BB5-4FBA-A3B3-B5164BFA5BD8" |
					// not Diagram note
					uuid == "B6CF80AE-B381-4B56-A097-D484BC5E9793" |
					// not Decision Merge Node
					uuid == "C7AEC1AD-C8C8-4069-AFBE-243992209373" |
					// not Distributed baseline
					uuid == "8F223387-3562-4D8C-9852-86E805DDED1B" |
					// not Dynamics Diagram
					uuid == "BCA56D9E-38E7-40F4-B790-E633C9BB3931" |
					// not Endorsed to
					uuid == "F94106C4-6859-4438-A642-93316AF18FC5" |
					// not fork join
					uuid == "D280426B-0EEC-4339-90B0-B9C860DCD871" |
					// not Final State
					uuid == "54F85B9C-5D5D-4DE4-9B5B-1947C16F5644" |
					// not Flow Port
					uuid == "16B1FFA8-1E3C-4192-883C-E850A7522A41" |
					// not Flow Port Type
					uuid == "132CB529-7D16-4D42-8E22-446319B3278F" |
					// not Include
					uuid == "D233D08D-2685-4FB5-A936-C10F4DD711AE" |
					// not Include
					uuid == "B73C2106-0D3E-449D-9912-DE17AEFF7517" |
					// not Initial Node
					uuid == "7C929A20-1D01-4C76-BB9D-04CFE44419E0" |
					// not Instance Specification
					uuid == "A8240513-45B1-454D-919B-16F9FFCAF426" |
					// not Interace Realization
					uuid == "37582C10-F60C-4969-8797-E8E853755D72" |
					// not Item Flow
					uuid == "483C4CCF-818A-4EF5-B5CD-A339ED90EED9" |
					// not Milestone
					uuid == "70091F5E-80AA-4BA9-8671-5A8B07C774F1" |
					// not New Branch
					uuid == "358FEC8C-12B1-484E-B14E-461331BB46A8" |
					// not object flow
					uuid == "01E1D936-904B-4241-AD9E-475CDF5C4391" |
					// not Orphaned Diagram Items
					uuid == "0C8C4120-4BB5-4FBA-A3B3-B5164BFA5BD8" |
					// not parameter
					uuid == "270A06C6-7975-4B57-8118-016C31BF8A8C" |
					// not Policy
					uuid == "94E7CE13-297B-4EC1-A5DA-3EAA8A33E85A" |
					// not Port
					uuid == "A782E052-ED70-4052-9F7B-E588CD3E2D99" |
					// not Port Type
					uuid == "F72F2EA3-4F4B-4CF4-B0F0-74425A005A7F" |
					// not Product Composition
					uuid == "783FE123-AAE8-4B86-9397-77B6114DB2FD" |
					// not Project
					uuid == "E5DE84BB-35C7-4B25-B2C0-C5CFF288617C" |
					// not Property
					uuid == "B2C5A133-8BAE-4DF3-A7D5-22585C7692DF" |
					// not Rank
					uuid == "E60F89DE-06A9-405A-8ED0-D54154FF9BB7" |
					// not rationale
					uuid == "BE24E21B-273F-4125-BDCA-FA5B55D0D2A3" |
					// not reference
					uuid == "2DE6A1BA-24F3-4088-B54E-87CFACA64779" |
					// not Reference Artifact
					uuid == "ED4BDCB6-2E5D-4B2C-B977-4CBE59D51E47" |
					// not Reference Artifact Description
					uuid == "0E9AB6BC-7438-4BB3-9CC2-6A0921D6FFBF" |
					// not reference structure diagram
					uuid == "3FB8C3F5-4ACF-4565-86B8-E98754E334A3" |
					// not Release
					uuid == "B5BF0669-BFA4-4133-A736-644A155504B1" |
					// not Renamed to
					uuid == "B9538D91-7F21-4AC6-87CD-425FFA18ACD4" |
					// not Renders as
					uuid == "AB5A4DF0-3BC5-4982-B08B-23578DDC9827" |
					// not Rework Item
					uuid == "6FB9549B-8C41-4D82-9D0C-93540C69CA87" |
					// not Sent Event Accept Interaction
					uuid == "B0B250E1-E43D-44D8-BD9C-F8D29CAD323B" |
					// not Set Value Action
					uuid == "D5B09EC0-E53F-457D-8C1B-751A62AF3572" |
					// not Signal
					uuid == "A76AB2BC-85CB-48E2-9877-538A16560D05" |
					// not Standard Profile
					uuid == "63FEE17F-0E15-4703-A9C3-A464DFF850FB" |
					// not State
					uuid == "1B271BC9-A5E6-468E-9E1A-F4DA5061A8DC" |
					// not State Machine
					uuid == "E8DE2B93-9813-41CC-9F84-C24E7ED488D9" |
					// not State Machine
					uuid == "EFD195A9-851E-4BBB-A843-32547E77F62D" |
					// not State Machine Diagram
					uuid == "42D2451F-7624-4AD2-9C95-70BD44CE1B90" |
					// not State Region
					uuid == "024C8ED7-B55F-4234-94DF-236CD36E12EC" |
					// not State Transition
					uuid == "2DE669A4-3179-40FB-9861-32157B93E801" |
					// not Stream item
					uuid == "289E4281-8525-48DE-9399-6ADD654FB12B" |
					// not string
					uuid == "4EECC7B3-E7CE-47EF-9EDE-8DBAF9E6A847" |
					// not Structural Features
					uuid == "9A34B704-70CB-4AC1-91FF-7D334F6436A9" |
					// not Subject
					uuid == "31CE2D6B-798B-49EF-8FDE-C9A11A35514B" |
					// not subsystem
					uuid == "A260EBE0-129A-4DE0-8E09-E7ED7F9A30D2" |
					// not system architecture
					uuid == "B8536FF5-D510-4D24-A350-3C9FE96DE612" |
					// not task
					uuid == "9403D1D1-2CAE-431B-B716-F251E6C7E113" |
					// not Testifies
					uuid == "F7377039-1CFD-4AE3-8431-2338F8832513" |
					// not Text
					uuid == "DD1D473F-CFAC-4263-88E3-038D7D4735D6" |
					// not Traceability
					uuid == "08DC7D9C-DA7B-43F2-9A3B-9E136F05126A" |
					// not Transition
					uuid == "7AB36833-3DA7-4C66-A428-2281A42249EF" |
					// not Triggered by
					uuid == "611AA3D5-1981-478D-8AA7-68454D3F5694" |
					// not Verifies
					uuid == "7D53C45D-184C-4A14-A706-7DA0ECF27A99");
		}
	}
}
